// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;

    public class FuseOfferMainData
    {
        public int FuseId { get; set; }
        public string FuseTechnology { get; set; }
        public string FuseType { get; set; }
        public string FuseSize { get; set; }
        public double Rating { get; set; }
        public double BreakingCapacity { get; set; }
    }
}
