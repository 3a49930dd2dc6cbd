// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The small breaker and cable catalogue of the stand-in: three ranges of breakers and the copper/aluminium
    /// cable sections with their current-carrying capacity (method C, 30 °C, three loaded conductors).
    /// </summary>
    internal static class Catalogue
    {
        public static readonly double[] StandardRatings = { 6, 10, 16, 20, 25, 32, 40, 50, 63, 80, 100, 125, 160, 200, 250, 320, 400, 500, 630, 800, 1000, 1250, 1600 };
        public static readonly double[] Sections = { 1.5, 2.5, 4, 6, 10, 16, 25, 35, 50, 70, 95, 120, 150, 185, 240, 300 };
        private static readonly double[] CopperPvcAmpacity = { 17.5, 24, 32, 41, 57, 76, 96, 119, 144, 184, 223, 259, 299, 341, 403, 464 };

        public static readonly List<CatalogueBreaker> Breakers = Build();

        private static List<CatalogueBreaker> Build()
        {
            var list = new List<CatalogueBreaker>();
            foreach (var r in StandardRatings.Where(x => x <= 63))
                list.Add(new CatalogueBreaker { Usage = "Domestic", Range = "MiniRange", Designation = "MR10", Rating = r, Poles = new[] { "1P1d", "2P2d", "3P3d", "4P4d" }, Protections = new[] { "B", "C" }, BreakingCapacity = 10, MagneticMultiple = 10 });
            foreach (var r in StandardRatings.Where(x => x >= 16 && x <= 63))
                list.Add(new CatalogueBreaker { Usage = "Industrial", Range = "MiniRange", Designation = "MR25", Rating = r, Poles = new[] { "3P3d", "4P4d" }, Protections = new[] { "C", "D" }, BreakingCapacity = 25, MagneticMultiple = 10 });
            foreach (var r in new double[] { 100, 160, 250, 400, 630 })
                list.Add(new CatalogueBreaker { Usage = "Industrial", Range = "MouldedRange", Designation = "MF36", Rating = r, Poles = new[] { "3P3d", "4P3d", "4P4d" }, Protections = new[] { "TM", "EL" }, BreakingCapacity = 36, MagneticMultiple = 10 });
            foreach (var r in new double[] { 800, 1000, 1250, 1600 })
                list.Add(new CatalogueBreaker { Usage = "Industrial", Range = "AirRange", Designation = "AR65", Rating = r, Poles = new[] { "3P3d", "4P4d" }, Protections = new[] { "EL" }, BreakingCapacity = 65, MagneticMultiple = 8 });
            return list;
        }

        public static IEnumerable<CatalogueBreaker> ByUsage(string usage)
        {
            return Breakers.Where(b => string.IsNullOrEmpty(usage) || string.Equals(b.Usage, usage, StringComparison.OrdinalIgnoreCase));
        }

        public static CatalogueBreaker Find(string designation, double rating)
        {
            return Breakers.FirstOrDefault(b => b.Designation == designation && b.Rating.Equals(rating))
                ?? Breakers.Where(b => b.Designation == designation && b.Rating >= rating).OrderBy(b => b.Rating).FirstOrDefault();
        }

        /// <summary>Current-carrying capacity of a section, in A: copper PVC values, aluminium at 78 %, XLPE at 122 %.</summary>
        public static double Ampacity(double section, string core, string insulation)
        {
            var i = Array.IndexOf(Sections, section);
            if (i < 0) return 0;
            var iz = CopperPvcAmpacity[i];
            if (string.Equals(core, "Aluminium", StringComparison.OrdinalIgnoreCase)) iz *= 0.78;
            if (string.Equals(insulation, "XLPE", StringComparison.OrdinalIgnoreCase)) iz *= 1.22;
            return iz;
        }

        /// <summary>Resistivity at operating temperature, in ohm·mm²/m.</summary>
        public static double Resistivity(string core)
        {
            return string.Equals(core, "Aluminium", StringComparison.OrdinalIgnoreCase) ? 0.0353 : 0.0225;
        }
    }
}
