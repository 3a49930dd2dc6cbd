namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Colour of the stroke SLDBuildHelper.DrawVectorGraphics draws round a component placed on an
    /// existing connection: green when the new component takes it over, red when it does not.
    /// </summary>
    public static class ReconciliationType
    {
        public const int Overwrite = 3;
        public const int Remove = 1;
    }
}
