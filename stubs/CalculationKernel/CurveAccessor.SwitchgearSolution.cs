// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.EAP.FunctionalBlockBuilder;

    public partial class SwitchgearSolution
    {
        public Guid Id { get; set; }
        public string Protection { get; set; }
        public double BreakingCapacity { get; set; }
        public ProtectionCurve ProtectionCurve { get; set; }
    }
}
