// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkSelectivity;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;

    /// <summary>A kernel project: one network with its calculation and selectivity results.</summary>
    public class Project
    {
        public ElectricalNetwork CurrentElectricalNetwork { get; internal set; } = new ElectricalNetwork();
        public NetworkCalculationController NetworkCalculationController { get; internal set; } = new NetworkCalculationController();
        public NetworkSelectivityController NetworkSelectivityController { get; set; }
    }
}
