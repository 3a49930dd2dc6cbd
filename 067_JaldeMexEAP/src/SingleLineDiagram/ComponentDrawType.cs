namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Stroke SLDBuildHelper.DrawVectorGraphics draws round a busbar trunking with open connectors:
    /// the valid-connection colour when connected, the invalid one when not.
    /// </summary>
    public static class ComponentDrawType
    {
        public const int Line = 3;
        public const int Dash = 1;
    }
}
