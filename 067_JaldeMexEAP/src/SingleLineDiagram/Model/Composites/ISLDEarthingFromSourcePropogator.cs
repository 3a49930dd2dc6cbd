using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which can propagate the earthing system from the upsteam Source Block.
    /// </summary>
    internal interface ISLDEarthingFromSourcePropogator
    {
        /// <summary>
        /// Read Only.
        /// Gets the SystemEarthingArrangement of the Source Block which is related.
        /// </summary>
        SystemEarthingArrangementEnumeration SourceEarthingSystem { get; }
    }
}
