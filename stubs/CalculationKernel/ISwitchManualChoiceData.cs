// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;

    public interface ISwitchManualChoiceData
    {
        string Range { get; }
        string Designation { get; }
        double Rating { get; }
        int InterruptedPoles { get; }
        bool Withdrawable { get; }
        bool RemoteOpening { get; }
        bool BreakVisible { get; }
        bool MotorMechanism { get; }
        double Icm { get; }
        double Icw { get; }
        int IcwBreakingTime { get; }
    }
}
