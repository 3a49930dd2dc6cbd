// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.EAP.FunctionalBlockBuilder;

    public class ProtectionCurvePoint
    {
        public ProtectionCurvePoint(double x, double y) { X = x; Y = y; }
        /// <summary>Current, A.</summary>
        public double X { get; }
        /// <summary>Tripping time, s.</summary>
        public double Y { get; }
    }
}
