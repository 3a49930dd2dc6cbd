// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.EAP.FunctionalBlockBuilder;

    public class ThermalSettings
    {
        public bool IsILongDelayApplicable; public double ILongThreshold; public Collection<double> ILongDelayValues = new Collection<double>();
        public bool IsTLongDelayApplicable; public double TLongDelay; public Collection<double> TLongDelayValues = new Collection<double>();
    }
}
