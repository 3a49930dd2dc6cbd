// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>One breaker of the stand-in catalogue: a frame of a range, at one rating.</summary>
    internal class CatalogueBreaker
    {
        public string Usage;            // Domestic or Industrial
        public string Range;
        public string Designation;
        public double Rating;           // frame rating, A
        public string[] Poles;          // e.g. 1P1d, 3P3d
        public string[] Protections;    // trip curves or trip units
        public double BreakingCapacity; // Icu, kA at 400 V
        public double MagneticMultiple; // instantaneous trip, multiple of the setting
        public string Id { get { return Designation + "-" + Rating; } }

        /// <summary>Trip unit ratings of the breaker: the catalogue ratings from 40 % of the frame up to the frame.</summary>
        public IEnumerable<double> ProtectionRatings
        {
            get { return Catalogue.StandardRatings.Where(r => r <= Rating && r >= Rating * 0.4); }
        }

        public string Label(string protection) { return string.Format("{0} - {1} - {2} - {3}A", Range, Designation, protection, Rating); }
    }
}
