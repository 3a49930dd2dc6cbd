// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalTopology
{
    using System;
    using System.Collections.Generic;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.Events;
    using ComponentType = JaldeMex.EAP.FunctionalBlockBuilder.ElectricalNetworkComponentTypeEnumeration;

    /// <summary>The functional blocks of a network; raises FunctionalBlockAdded for each block added.</summary>
    public class FunctionalBlockCollection : List<FunctionalBlock>
    {
        public event EventHandler<FunctionalBlockEventArgs> FunctionalBlockAdded;
        public new void Add(FunctionalBlock block)
        {
            base.Add(block);
            FunctionalBlockAdded?.Invoke(this, new FunctionalBlockEventArgs(block));
        }
    }
}
