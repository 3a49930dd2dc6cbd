// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;

    public class SwitchManualChoiceData : ISwitchManualChoiceData
    {
        public string Range { get; set; }
        public string Designation { get; set; }
        public double Rating { get; set; }
        public int InterruptedPoles { get; set; }
        public bool Withdrawable { get; set; }
        public bool RemoteOpening { get; set; }
        public bool BreakVisible { get; set; }
        public bool MotorMechanism { get; set; }
        public double Icm { get; set; }
        public double Icw { get; set; }
        public int IcwBreakingTime { get; set; }
    }
}
