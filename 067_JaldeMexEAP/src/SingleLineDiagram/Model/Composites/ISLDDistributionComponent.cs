namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// Marks the SLD blocks that distribute current to their feeders (busbar, BTS riser and distribution).
    /// </summary>
    internal interface ISLDDistributionComponent
    {
    }
}
