// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Wishes;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;

    /// <summary>Circuit breaker choice: usage, range, breaker, rating, poles, trip unit and its rating, from the catalogue.</summary>
    public class SwitchgearManualChoiceController : ManualChoiceController
    {
        public SwitchgearManualChoiceController(ElectricalNetworkComponent owner, SwitchgearStandardTypeOf standard, int voltage) : base(owner)
        {
            Voltage = voltage;
            StandardTypeOf = new SelectionProperty("MC.CB.StandardTypeOf", Enum.GetNames(typeof(SwitchgearStandardTypeOf)));
            Range = new SelectionProperty("MC.CB.Range", () => Fits().Select(b => b.Range));
            BreakDeviceDesignation = new SelectionProperty("MC.CB.BreakDeviceDesignation", () => Fits().Where(b => b.Range == Range.Value).Select(b => b.Designation));
            Rating = new SelectionProperty("MC.CB.Rating", () => Selected().Select(b => Text(b.Rating)));
            PolesCount = new SelectionProperty("MC.CB.PolesCount", () => Selected().Where(b => Text(b.Rating) == Rating.Value).SelectMany(b => b.Poles));
            ProtectDeviceDesignation = new SelectionProperty("MC.CB.ProtectDeviceDesignation", () => Selected().Where(b => Text(b.Rating) == Rating.Value).SelectMany(b => b.Protections));
            ProtectionRating = new SelectionProperty("MC.CB.ProtectionRating", () => Selected().Where(b => Text(b.Rating) == Rating.Value).SelectMany(b => b.ProtectionRatings.Select(Text)));
            StandardTypeOf.Value = standard.ToString();
        }
        public int Voltage { get; }
        public SelectionProperty StandardTypeOf { get; }
        public SelectionProperty Range { get; }
        public SelectionProperty BreakDeviceDesignation { get; }
        public SelectionProperty Rating { get; }
        public SelectionProperty PolesCount { get; }
        public SelectionProperty ProtectDeviceDesignation { get; }
        public SelectionProperty ProtectionRating { get; }
        public BooleanElectricalProperty IsFullDatabaseCatalog { get; } = new BooleanElectricalProperty("MC.CB.IsFullDatabaseCatalog", true);

        private IEnumerable<CatalogueBreaker> Fits() { return Catalogue.ByUsage(StandardTypeOf.Value); }
        private IEnumerable<CatalogueBreaker> Selected() { return Fits().Where(b => b.Range == Range.Value && b.Designation == BreakDeviceDesignation.Value); }

        public override Solution BuildSolution()
        {
            SwitchgearStandardTypeOf standard;
            Enum.TryParse(StandardTypeOf.Value, out standard);
            double rating, protectionRating;
            double.TryParse(Rating.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out rating);
            double.TryParse(ProtectionRating.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out protectionRating);
            var wishes = new ProtectionWishes(Range.Value, BreakDeviceDesignation.Value, rating, PolesConvertor.GetPoleEnum(PolesCount.Value), ProtectDeviceDesignation.Value, protectionRating, string.Empty);
            return BuildDbSolutionFromUserSelection(wishes, standard, Voltage);
        }

        /// <summary>The catalogue solution that matches the wishes, or null.</summary>
        public static Solution BuildDbSolutionFromUserSelection(ProtectionWishes wishes, SwitchgearStandardTypeOf standard, int voltage)
        {
            var b = Catalogue.ByUsage(standard.ToString()).FirstOrDefault(x => x.Range == wishes.Range && x.Designation == wishes.BreakDesignation && x.Rating.Equals(wishes.Rating));
            if (b == null) return null;
            var protection = b.Protections.Contains(wishes.ProtectDesignation) ? wishes.ProtectDesignation : b.Protections[0];
            return new CircuitBreakerSolution
            {
                SolutionLabel = b.Label(protection), IBreakDesignation = b.Designation, Protection = protection, Rating = b.Rating,
                Poles = PolesConvertor.GetPoleLabel(wishes.Poles), StandardTypeOf = b.Usage, BddBreakerId = b.Id,
            };
        }
    }
}
