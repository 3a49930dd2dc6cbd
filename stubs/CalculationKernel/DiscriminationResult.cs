// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.EAP.FunctionalBlockBuilder;

    public class DiscriminationResult
    {
        public DiscriminationStates Discrimination { get; set; }
        /// <summary>Selectivity limit, A.</summary>
        public double ILimit { get; set; }
    }
}
