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

    /// <summary>Residual current device choice.</summary>
    public class RcdManualChoiceController : ManualChoiceController
    {
        public RcdManualChoiceController(ElectricalNetworkComponent owner, int voltage, RcdLocation location, SwitchgearStandardTypeOf standard) : base(owner)
        {
            Location = location;
        }
        public RcdLocation Location { get; }
        public SelectionProperty Implementation { get; } = new SelectionProperty("RCD.MAN.ATT.Implementation", "Integrated", "AddOn", "Separate");
        public SelectionProperty Class { get; } = new SelectionProperty("RCD.MAN.ATT.Class", "AC", "A", "B");
        public SelectionProperty Designation { get; } = new SelectionProperty("RCD.MAN.ATT.Designation", "RCD25", "RCD63");
        public SelectionProperty Rating { get; } = new SelectionProperty("RCD.MAN.ATT.Rating", "25", "40", "63");
        public SelectionProperty PolesCount { get; } = new SelectionProperty("RCD.MAN.ATT.PolesCount", "2", "4");
        public SelectionProperty SensivityMode { get; } = new SelectionProperty("RCD.MAN.ATT.SensivityMode", "Fixed", "Adjustable");
        public SelectionProperty Sensivities { get; } = new SelectionProperty("RCD.MAN.ATT.Sensivities", "0.03", "0.3", "1");
        public SelectionProperty TempoMode { get; } = new SelectionProperty("RCD.MAN.ATT.TempoMode", "Instantaneous", "Delayed");
        public SelectionProperty Tempos { get; } = new SelectionProperty("RCD.MAN.ATT.Tempos", "0", "0.06", "0.15");

        public override Solution BuildSolution()
        {
            return new SwitchSolution { SolutionLabel = string.Format("{0} - {1}A - {2}A", Designation.Value, Rating.Value, Sensivities.Value) };
        }
    }
}
