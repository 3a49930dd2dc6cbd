// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.EAP.FunctionalBlockBuilder;

    /// <summary>A catalogue switchgear solution.</summary>
    public class SwitchgearSolution
    {
        public Guid Id { get; set; }
        public string Protection { get; set; }
        public double BreakingCapacity { get; set; }
        public ProtectionCurve ProtectionCurve { get; set; }
        public string Range { get; set; }
        public string Designation { get; set; }
        public double Rating { get; set; }
    }
}
