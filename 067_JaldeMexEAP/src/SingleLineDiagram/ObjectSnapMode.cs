namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Values of the OSMODE system variable the placers set.
    /// </summary>
    internal enum ObjectSnapMode
    {
        Endpoint = 1
    }
}
