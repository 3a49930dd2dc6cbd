// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.EAP.FunctionalBlockBuilder;

    public class MagneticSettings
    {
        public bool IsI2TApplicable; public bool I2T; public bool IsIShortDelayApplicable; public double IShortThreshold; public Collection<double> IShortDelayValues = new Collection<double>();
        public bool IsTShortDelayApplicable; public double TShortDelay; public Collection<double> TShortDelayValues = new Collection<double>();
    }
}
