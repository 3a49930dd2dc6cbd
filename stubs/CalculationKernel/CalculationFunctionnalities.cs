// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
    using JaldeMex.CustomerSoftware.Kernel.Notifying;

    public class CalculationFunctionnalities
    {
        public bool VerifyTopologyRules { get; set; }
        public bool VerifyCompensationRules { get; set; }
        public bool ComputeCumulatedVoltageDrop { get; set; }
        public bool SizeSwitch { get; set; }
        public bool TestFiliation { get; set; }
    }
}
