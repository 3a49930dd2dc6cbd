namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Values of the SNAPMODE system variable the placers set.
    /// </summary>
    internal enum SnapMode
    {
        TurnOnSnapper = 1
    }
}
