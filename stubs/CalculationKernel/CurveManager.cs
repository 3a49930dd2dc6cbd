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

    /// <summary>Answers catalogue questions on breakers: usages, ranges, breakers, ratings, poles and trip units, for one voltage.</summary>
    public class CurveManager
    {
        /// <summary>The breaker as set: its curve comes from the trip unit rating (or the rating when none is given).</summary>
        public SwitchgearSolution GetSwitchgearSolution(UsageTypes usage, string range, string breaker, double rating, PoleTypes poles, string protection, double protectionRating)
        {
            var b = Matching(usage, range, breaker, rating).FirstOrDefault();
            if (b == null) throw new ArgumentException(string.Format("{0} {1} {2} A is not in the catalogue", range, breaker, rating));
            var ir = protectionRating > 0 ? protectionRating : rating;
            return new SwitchgearSolution
            {
                Id = Guid.NewGuid(), BreakingCapacity = b.BreakingCapacity,
                ProtectionCurve = new ProtectionCurve(ir, protection == "B" ? 5 : b.MagneticMultiple, protection == "EL"),
            };
        }

        /// <summary>
        /// Total when the upstream low magnetic edge reaches the downstream breaking capacity, partial when the upstream
        /// setting is only above the downstream one, none otherwise.
        /// </summary>
        public DiscriminationResult GetDiscriminationResult(SwitchgearSolution upstream, SwitchgearSolution downstream, int voltage)
        {
            var limit = upstream.ProtectionCurve.Im * 0.8;
            var result = new DiscriminationResult { ILimit = limit };
            if (upstream.ProtectionCurve.Ir <= downstream.ProtectionCurve.Ir || limit <= downstream.ProtectionCurve.Im * 1.2) result.Discrimination = DiscriminationStates.None;
            else if (limit >= downstream.BreakingCapacity * 1000 * 400 / Math.Max(voltage, 1)) result.Discrimination = DiscriminationStates.Full;
            else result.Discrimination = DiscriminationStates.Partial;
            return result;
        }
    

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
