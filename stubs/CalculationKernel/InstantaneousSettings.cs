// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.EAP.FunctionalBlockBuilder;

    public class InstantaneousSettings
    {
        public bool IsIInstantaneousApplicable; public double IInstantaneousThreshold; public Collection<double> IInstantaneousValues = new Collection<double>();
        public bool IsTInstantaneousApplicable; public double TInstantaneousDelay; public Collection<double> TInstantaneousValues = new Collection<double>();
    }
}
