// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;

    public class FuseCarrierOfferMainData
    {
        public string FuseCarrierRange { get; set; }
        public string FuseCarrierDesignation { get; set; }
        public string Polarity { get; set; }
    }
}
