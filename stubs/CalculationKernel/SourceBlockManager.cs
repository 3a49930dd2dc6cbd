// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.FunctionalBlocks
{
    using System.Collections.Generic;

    /// <summary>Keeps the source blocks that run in parallel.</summary>
    public class SourceBlockManager
    {
        public SourceBlockManager(SourceBlock first) { SynchronizedBlocks.Add(first); }
        public List<SourceBlock> SynchronizedBlocks { get; } = new List<SourceBlock>();
        public void AddSynchronizedFunctionalBlock(SourceBlock block)
        {
            if (SynchronizedBlocks.Contains(block)) return;
            SynchronizedBlocks.Add(block);
            block.ParentManager = this;
        }
    }
}
