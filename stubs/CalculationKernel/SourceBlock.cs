// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.FunctionalBlocks
{
    using System.Collections.Generic;

    /// <summary>A source block; sources in parallel share one manager.</summary>
    public class SourceBlock : FunctionalBlock
    {
        public SourceBlock(FunctionalBlockTypeEnumeration type) : base(type) { ParentManager = new SourceBlockManager(this); }
        public SourceBlockManager ParentManager { get; internal set; }
    }
}
