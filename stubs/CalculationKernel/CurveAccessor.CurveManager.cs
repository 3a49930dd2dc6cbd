// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.EAP.FunctionalBlockBuilder;

    public partial class CurveManager
    {
        /// <summary>The breaker as set: its curve comes from the trip unit rating (or the rating when none is given).</summary>
        public SwitchgearSolution GetSwitchgearSolution(UsageTypes usage, string range, string breaker, double rating, PoleTypes poles, string protection, double protectionRating)
        {
            var b = Matching(usage, range, breaker, rating).FirstOrDefault();
            if (b == null) throw new ArgumentException(string.Format("{0} {1} {2} A is not in the catalogue", range, breaker, rating));
            var ir = protectionRating > 0 ? protectionRating : rating;
            return new SwitchgearSolution
            {
                Id = Guid.NewGuid(), Range = b.Range, Designation = b.Designation, Rating = b.Rating, Protection = protection, BreakingCapacity = b.BreakingCapacity,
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
    }
}
