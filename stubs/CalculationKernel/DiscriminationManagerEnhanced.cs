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

    /// <summary>Curves, selectivity and cascading between catalogue breakers.</summary>
    public class DiscriminationManagerEnhanced
    {
        public ProtectionCouples GetCurve(CircuiBreakerDevice downstream, CircuiBreakerDevice upstream, int voltage, string standard, bool upstreamSettings, bool downstreamSettings)
        {
            var couples = new ProtectionCouples();
            var down = Curve(downstream);
            couples.DownstreamLowPoints.AddRange(down.LowPoints.Select(p => new Point(p.X, p.Y)));
            couples.DownstreamHightPoints.AddRange(down.HighPoints.Select(p => new Point(p.X, p.Y)));
            return couples;
        }

        private static ProtectionCurve Curve(CircuiBreakerDevice d)
        {
            var b = Catalogue.Find(d.Designation, d.Rating);
            var ir = d.ProtectionRating > 0 ? d.ProtectionRating : d.Rating;
            return new ProtectionCurve(ir, d.Protection == "B" ? 5 : (b != null ? b.MagneticMultiple : 10), d.Protection == "EL");
        }

        /// <summary>Upstream breakers that are selective with the given downstream one (rating at least 1.6 times).</summary>
        public List<DiscriminationCB> GetDiscriminationCBWithDownStreamCB(string designation, bool isUpstream, string standard, string protection, int voltage, double rating)
        {
            return Group(Catalogue.ByUsage(standard).Where(b => b.Rating >= rating * 1.6), rating);
        }

        /// <summary>Downstream breakers that are selective under the given upstream one.</summary>
        public List<DiscriminationCB> GetDiscriminationCBWithUpStreamCB(string designation, bool isUpstream, string standard, string protection, int voltage, double rating)
        {
            return Group(Catalogue.ByUsage(standard).Where(b => b.Rating * 1.6 <= rating), rating);
        }

        private static List<DiscriminationCB> Group(IEnumerable<CatalogueBreaker> breakers, double rating)
        {
            return breakers.SelectMany(b => b.Protections.Select(p => new { b, p }))
                .GroupBy(x => new { x.b.Range, x.b.Designation, x.p })
                .Select(g => new DiscriminationCB
                {
                    Range = g.Key.Range, Designation = g.Key.Designation, Protection = g.Key.p,
                    RatingRange = string.Format(CultureInfo.InvariantCulture, "{0}-{1}", g.Min(x => x.b.Rating), g.Max(x => x.b.Rating)),
                    Limit = string.Format(CultureInfo.InvariantCulture, "{0}", g.Min(x => x.b.Rating) * g.First().b.MagneticMultiple * 0.8 / 1000),
                }).ToList();
        }

        /// <summary>Upstream breakers that can cascade with the given one: a higher rating and a higher breaking capacity.</summary>
        public List<string> GetCascsadingCBwithDownStreamCB(string designation, double rating, int voltage)
        {
            var own = Catalogue.Find(designation, rating);
            if (own == null) return new List<string>();
            return Catalogue.Breakers.Where(b => b.Rating > rating && b.BreakingCapacity > own.BreakingCapacity).Select(b => b.Designation).Distinct().ToList();
        }

        /// <summary>Downstream breakers that the given one can back up: a lower rating and a lower breaking capacity.</summary>
        public List<string> GetCascsadingCBwithUpStream(string designation, double rating, int voltage)
        {
            var own = Catalogue.Find(designation, rating);
            if (own == null) return new List<string>();
            return Catalogue.Breakers.Where(b => b.Rating < rating && b.BreakingCapacity < own.BreakingCapacity).Select(b => b.Designation).Distinct().ToList();
        }
    }
}
