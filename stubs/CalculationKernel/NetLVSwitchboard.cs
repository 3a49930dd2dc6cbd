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

    /// <summary>A low-voltage switchboard: the busbar of a distribution block and its outgoing feeders.</summary>
    public class NetLVSwitchboard : NetworkItem
    {
        public NetLVSwitchboard() { }
        public NetLVSwitchboard(Busbar busbar) { Busbar = busbar; }
        public Busbar Busbar { get; }
        public StringElectricalProperty Range { get; } = new StringElectricalProperty("EC.SWB.ATT.Range");
        public StringElectricalProperty IP { get; } = new StringElectricalProperty("EC.SWB.ATT.IP");
    }
}
