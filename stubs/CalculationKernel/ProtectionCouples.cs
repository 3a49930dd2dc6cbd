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

    /// <summary>The tripping band of the downstream breaker, as (current A, time s) points.</summary>
    public class ProtectionCouples
    {
        public List<Point> DownstreamLowPoints { get; } = new List<Point>();
        public List<Point> DownstreamHightPoints { get; } = new List<Point>();
    }
}
