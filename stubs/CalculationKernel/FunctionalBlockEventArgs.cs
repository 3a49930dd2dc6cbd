// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.Events
{
    using System;

    public class FunctionalBlockEventArgs : EventArgs
    {
        public FunctionalBlockEventArgs(FunctionalBlock block) { FunctionalBlock = block; }
        public FunctionalBlock FunctionalBlock { get; }
    }
}
