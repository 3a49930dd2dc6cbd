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

    /// <summary>A breaker as set in a network.</summary>
    public class CircuiBreakerDevice
    {
        public CircuiBreakerDevice(string range, string designation, double rating, PolesTypeEnum poles, string protection, double protectionRating, object settings)
        {
            Designation = designation; Rating = rating; Protection = protection; ProtectionRating = protectionRating;
        }
        public string Designation { get; }
        public double Rating { get; }
        public string Protection { get; }
        public double ProtectionRating { get; }
    }
}
