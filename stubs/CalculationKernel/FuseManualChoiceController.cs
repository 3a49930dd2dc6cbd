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

    /// <summary>Fuse combination unit choice.</summary>
    public class FuseManualChoiceController : ManualChoiceController
    {
        public FuseManualChoiceController(ElectricalNetworkComponent owner, int voltage) : base(owner) { }
        public bool IsFullDatabaseCatalog { get; set; }
        public SelectionProperty Range { get; } = new SelectionProperty("MC.FCU.Range", "FuseRange");
        public BooleanElectricalProperty HasFuseCarrier { get; } = new BooleanElectricalProperty("MC.FCU.HasFuseCarrier", true);
        public BooleanElectricalProperty HasNeutralFuse { get; } = new BooleanElectricalProperty("MC.FCU.HasNeutralFuse");
        public SelectionProperty FuseTechnology { get; } = new SelectionProperty("MC.FCU.FuseTechnology", "gG", "aM");
        public SelectionProperty FuseType { get; } = new SelectionProperty("MC.FCU.FuseType", "NH", "Cylindrical");
        public SelectionProperty FuseSize { get; } = new SelectionProperty("MC.FCU.FuseSize", "00", "1", "2", "3");
        public SelectionProperty PhaseRating { get; } = new SelectionProperty("MC.FCU.PhaseRating", () => Catalogue.StandardRatings.Where(r => r <= 630).Select(Text));
        public SelectionProperty NeutralRating { get; } = new SelectionProperty("MC.FCU.NeutralRating", () => Catalogue.StandardRatings.Where(r => r <= 630).Select(Text));
        public SelectionProperty FuseCarrierRange { get; } = new SelectionProperty("MC.FCU.FuseCarrierRange", "CarrierRange");
        public SelectionProperty FuseCarrierDesignation { get; } = new SelectionProperty("MC.FCU.FuseCarrierDesignation", "FC160", "FC400", "FC630");
        public SelectionProperty FuseCarrierPolarity { get; } = new SelectionProperty("MC.FCU.FuseCarrierPolarity", "3P", "4P");

        public override Solution BuildSolution()
        {
            double rating;
            if (!double.TryParse(PhaseRating.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out rating)) return null;
            return new FuseCombinationUnitSolution { SolutionLabel = string.Format("{0} - {1} - {2}A", FuseTechnology.Value, FuseSize.Value, rating) };
        }

        /// <summary>The catalogue fuse that matches the choice, or null.</summary>
        public static Solution BuildDbSolutionFromUserSelection(IFuseProtectionChoice choice)
        {
            var fuse = ElectricalSolutionRuntimeData.FuseCombinationUnitRuntimeDatabase.ReadFuseOfferData().FirstOrDefault(f =>
                f.FuseTechnology == choice.Technology && f.FuseType == choice.FuseType && f.FuseSize == choice.FuseSize && f.Rating.Equals(choice.Rating));
            if (fuse == null) return null;
            return new FuseCombinationUnitSolution
            {
                PhaseBreakingCapacity = fuse.BreakingCapacity,
                SolutionLabel = string.Format("{0} - {1} - {2}A", fuse.FuseTechnology, fuse.FuseSize, fuse.Rating),
            };
        }
    }
}
