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

    /// <summary>A connection between terminals; before it is placed it carries the phase connection choice.</summary>
    public class Connection
    {
        public StringElectricalProperty PhaseConnection { get; } = new StringElectricalProperty("CON.ATT.PhasesConnection", "L1L2L3N", "L1L2L3N", "L1N", "L2N", "L3N") { DefaultValue = "L1L2L3N" };
    }
}
