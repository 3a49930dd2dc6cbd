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

    /// <summary>What the calculation found for one component.</summary>
    public class ComponentCalculation
    {
        public Guid ComponentId { get; set; }
        public string Name { get; set; }
        public Guid UpstreamProtectionId { get; set; }
        /// <summary>Design current, A.</summary>
        public double Ib { get; set; }
        /// <summary>Voltage, V.</summary>
        public double Voltage { get; set; }
        /// <summary>Rated current of the protection, A.</summary>
        public double In { get; set; }
        /// <summary>Phase section, mm².</summary>
        public double Csa { get; set; }
        /// <summary>Current-carrying capacity of the cable, A.</summary>
        public double Iz { get; set; }
        /// <summary>Voltage drop of the component and cumulated from the origin, %.</summary>
        public double DeltaU { get; set; }
        public double CumulatedDeltaU { get; set; }
        /// <summary>Prospective short-circuit current at the component, kA.</summary>
        public double Ik { get; set; }
        /// <summary>Minimum phase-neutral and earth-fault currents at the component, kA.</summary>
        public double Ikmin { get; set; }
        public double Ief { get; set; }
        /// <summary>True for the protection of a source feeding a busbar.</summary>
        public bool IsIncomer { get; set; }
    }
}
