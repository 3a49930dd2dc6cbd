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

    /// <summary>Cable choice: conductor types, cores, sections and numbers per conductor.</summary>
    public class CableManualChoiceController : ManualChoiceController
    {
        public CableManualChoiceController(ElectricalNetworkComponent owner) : base(owner) { }
        private static IEnumerable<string> Sections() { return Catalogue.Sections.Select(Text); }
        public SelectionProperty LiveConductorType { get; } = new SelectionProperty("MC.CBL.LiveConductorType", "Multi", "Single");
        public SelectionProperty ConductorConstitution { get; } = new SelectionProperty("MC.CBL.ConductorConstitution", "Cable", "Conductor");
        public SelectionProperty Insulation { get; } = new SelectionProperty("MC.CBL.Insulation", "PVC", "XLPE");
        public SelectionProperty MultiConductorHasSeparatedPE { get; } = new SelectionProperty("MC.CBL.MultiConductorHasSeparatedPE", "False", "True");
        public SelectionProperty PhaseConductorCore { get; } = new SelectionProperty("MC.CBL.PhaseConductorCore", "Copper", "Aluminium");
        public SelectionProperty PhaseConductorCrossSectionArea { get; } = new SelectionProperty("ES.DPS.DC.PhaseConductorCrossSectionArea", Sections);
        public SelectionProperty PhaseConductorNumberOf { get; } = new SelectionProperty("ES.DPS.DC.PhaseConductorNumberOf", "1", "2", "3", "4");
        public SelectionProperty NeutralConductorCore { get; } = new SelectionProperty("MC.CBL.NeutralConductorCore", "Copper", "Aluminium");
        public SelectionProperty NeutralConductorCrossSectionArea { get; } = new SelectionProperty("ES.DPS.DC.NeutralConductorCrossSectionArea", Sections);
        public SelectionProperty NeutralConductorNumberOf { get; } = new SelectionProperty("ES.DPS.DC.NeutralConductorNumberOf", "0", "1", "2");
        public SelectionProperty PEConductorCore { get; } = new SelectionProperty("MC.CBL.PEConductorCore", "Copper", "Aluminium");
        public SelectionProperty PEConductorCrossSectionArea { get; } = new SelectionProperty("ES.DPS.DC.PEConductorCrossSectionArea", Sections);
        public SelectionProperty PEConductorNumberOf { get; } = new SelectionProperty("ES.DPS.DC.PEConductorNumberOf", "0", "1", "2");
        public SelectionProperty PENConductorCore { get; } = new SelectionProperty("MC.CBL.PENConductorCore", "Copper", "Aluminium");
        public SelectionProperty PENConductorCrossSectionArea { get; } = new SelectionProperty("ES.DPS.DC.PENConductorCrossSectionArea", Sections);
        public SelectionProperty PENConductorNumberOf { get; } = new SelectionProperty("ES.DPS.DC.PENConductorNumberOf", "0", "1", "2");

        public override Solution BuildSolution()
        {
            double csa;
            if (!double.TryParse(PhaseConductorCrossSectionArea.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out csa)) return null;
            return new CableSolution { SolutionLabel = string.Format("{0} mm² {1}", csa, PhaseConductorCore.Value) };
        }
    }
}
