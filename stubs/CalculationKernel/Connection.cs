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

    /// <summary>A link from a terminal of one block to a terminal of another.</summary>
    public class Connection
    {
        /// <summary>A connection not yet placed; it carries the phase connection choice.</summary>
        public Connection() { }
        public StringElectricalProperty PhaseConnection { get; } = new StringElectricalProperty("CNX.ATT.PhaseConnection", "L1L2L3N", "L1L2L3N", "L1N", "L2N", "L3N") { DefaultValue = "L1L2L3N" };
        public Connection(FunctionalBlock from, TerminalType fromTerminal, FunctionalBlock to, TerminalType toTerminal)
        {
            From = from; FromTerminal = fromTerminal; To = to; ToTerminal = toTerminal;
        }
        public FunctionalBlock From { get; }
        public TerminalType FromTerminal { get; }
        public FunctionalBlock To { get; }
        public TerminalType ToTerminal { get; }
    }
}
