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

    /// <summary>A catalogue breaker as set, with its tripping curve.</summary>
    public class SwitchgearSolution
    {
        public Guid Id { get; set; }
        /// <summary>Breaking capacity, kA at 400 V.</summary>
        public double BreakingCapacity { get; set; }
        public ProtectionCurve ProtectionCurve { get; set; }
    }
}
