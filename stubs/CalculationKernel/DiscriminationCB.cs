// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.SRP.Discrimination
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Wishes;
    using JaldeMex.CustomerSoftware.SRP.CurveAccessor;

    public class DiscriminationCB
    {
        public string Designation { get; set; }
        public string Limit { get; set; }
        public string Protection { get; set; }
        public string Range { get; set; }
        public string RatingRange { get; set; }
    }
}
