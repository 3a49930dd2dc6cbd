// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;

    /// <summary>The breaker catalogue as the manual-choice lists read it.</summary>
    public static class ManualChoiceSwitchgearRuntimeDatabase
    {
        private static string Text(double d) { return d.ToString(CultureInfo.InvariantCulture); }
        private static IEnumerable<CatalogueBreaker> Of(SwitchgearStandardTypeOf standard) { return Catalogue.ByUsage(standard.ToString()); }

        public static List<string> FindManualChoiceSwitchgearStandards() { return Catalogue.Breakers.Select(b => b.Usage).Distinct().ToList(); }
        public static List<string> FindManualChoiceSwitchgearRanges(SwitchgearStandardTypeOf standard) { return Of(standard).Select(b => b.Range).Distinct().ToList(); }
        public static List<string> GetManualChoiceSwitchgearBreakingDesignations(SwitchgearStandardTypeOf standard, string range)
        {
            return Of(standard).Where(b => b.Range == range).Select(b => b.Designation).Distinct().ToList();
        }
        public static List<string> GetManualChoiceSwitchgearRatings(SwitchgearStandardTypeOf standard, string range, string designation)
        {
            return Of(standard).Where(b => b.Range == range && b.Designation == designation).Select(b => Text(b.Rating)).ToList();
        }
        /// <summary>Pole counts as "interrupted P detected d", e.g. "3P3d".</summary>
        public static List<string> GetManualChoiceSwitchgearPolesCount(SwitchgearStandardTypeOf standard, string range, string designation, double rating)
        {
            return Of(standard).Where(b => b.Range == range && b.Designation == designation && b.Rating.Equals(rating)).SelectMany(b => b.Poles).Distinct().ToList();
        }
        public static List<string> GetManualChoiceSwitchgearProtectDesignations(SwitchgearStandardTypeOf standard, string range, string designation, double rating, int interruptedPoles, int detectedPoles, NeutralPhaseRatioEnum ratio)
        {
            var poles = interruptedPoles + "P" + detectedPoles + "d";
            return Of(standard).Where(b => b.Range == range && b.Designation == designation && b.Rating.Equals(rating) && b.Poles.Contains(poles)).SelectMany(b => b.Protections).Distinct().ToList();
        }
        public static List<string> GetManualChoiceSwitchgearProtectionRating(SwitchgearStandardTypeOf standard, string range, string designation, double rating, int interruptedPoles, int detectedPoles, NeutralPhaseRatioEnum ratio, string protection)
        {
            return Of(standard).Where(b => b.Range == range && b.Designation == designation && b.Rating.Equals(rating) && b.Protections.Contains(protection))
                .SelectMany(b => b.ProtectionRatings).Distinct().Select(Text).ToList();
        }
        /// <summary>Breaking capacity in kA at the voltage: the 400 V value scaled by 400 / voltage.</summary>
        public static double GetCircuitBreakerIndustrialBreakingCapacity(string breakerId, int voltage) { return Capacity(breakerId, voltage); }
        public static double GetCircuitBreakerDomesticBreakingCapacity(string breakerId, int voltage) { return Capacity(breakerId, voltage); }
        private static double Capacity(string breakerId, int voltage)
        {
            var b = Catalogue.Breakers.FirstOrDefault(x => x.Id == breakerId);
            return b == null ? 0 : Math.Round(b.BreakingCapacity * 400 / Math.Max(voltage, 1), 1);
        }
    }
}
