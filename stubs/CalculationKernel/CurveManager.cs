// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;
    using JaldeMex.CustomerSoftware.Kernel;

    /// <summary>Answers catalogue questions on breakers: usages, ranges, breakers, ratings, poles and trip units, for one voltage.</summary>
    public partial class CurveManager
    {
        private int voltage = 400;

        public bool OpenSession(string connection) { return true; }

        public Collection<UsageTypes> GetUsages()
        {
            return new Collection<UsageTypes>(Catalogue.Breakers.Select(b => (UsageTypes)Enum.Parse(typeof(UsageTypes), b.Usage)).Distinct().ToList());
        }

        /// <summary>Selects the catalogue for a voltage: breaking capacities are given at 400 V and scale down above it.</summary>
        public void GetCBController(int voltage, UsageTypes usage) { this.voltage = voltage; }

        public Collection<string> GetRanges(UsageTypes usage)
        {
            return new Collection<string>(Catalogue.ByUsage(usage.ToString()).Select(b => b.Range).Distinct().ToList());
        }

        public Collection<string> GetBreakers(UsageTypes usage, string range)
        {
            return new Collection<string>(Catalogue.ByUsage(usage.ToString()).Where(b => b.Range == range).Select(b => b.Designation).Distinct().ToList());
        }

        public Collection<double> GetRatings(UsageTypes usage, string range, string breaker)
        {
            return new Collection<double>(Catalogue.ByUsage(usage.ToString()).Where(b => b.Range == range && b.Designation == breaker).Select(b => b.Rating).ToList());
        }

        public Collection<PoleTypes> GetPoles(UsageTypes usage, string range, string breaker, double rating)
        {
            return new Collection<PoleTypes>(Matching(usage, range, breaker, rating).SelectMany(b => b.Poles).Distinct()
                .Select(p => (PoleTypes)Enum.Parse(typeof(PoleTypes), "Poles_" + p)).ToList());
        }

        public Collection<string> GetProtections(UsageTypes usage, string range, string breaker, double rating, PoleTypes poles)
        {
            return new Collection<string>(Matching(usage, range, breaker, rating).Where(b => b.Poles.Contains(poles.ToString().Substring(6)))
                .SelectMany(b => b.Protections).Distinct().ToList());
        }

        public Collection<double> GetProtectionRating(UsageTypes usage, string range, string breaker, double rating, PoleTypes poles, string protection)
        {
            return new Collection<double>(Matching(usage, range, breaker, rating).Where(b => b.Protections.Contains(protection))
                .SelectMany(b => b.ProtectionRatings).Distinct().ToList());
        }

        private System.Collections.Generic.IEnumerable<CatalogueBreaker> Matching(UsageTypes usage, string range, string breaker, double rating)
        {
            return Catalogue.ByUsage(usage.ToString()).Where(b => b.Range == range && b.Designation == breaker && b.Rating.Equals(rating));
        }
    }
}
