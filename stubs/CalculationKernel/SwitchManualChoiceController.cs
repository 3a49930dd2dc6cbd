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

    /// <summary>Switch-disconnector choice.</summary>
    public class SwitchManualChoiceController : ManualChoiceController
    {
        public SwitchManualChoiceController(ElectricalNetworkComponent owner) : base(owner) { }
        public bool IsFullDatabaseCatalog { get; set; }
        public SelectionProperty Range { get; } = new SelectionProperty("MC.SW.Range", "SwitchRange");
        public SelectionProperty Designation { get; } = new SelectionProperty("MC.SW.Designation", "SW63", "SW160", "SW630");
        public SelectionProperty Rating { get; } = new SelectionProperty("MC.SW.Rating", () => Catalogue.StandardRatings.Where(r => r >= 40 && r <= 630).Select(Text));
        public SelectionProperty InterruptedPolesCount { get; } = new SelectionProperty("MC.SW.InterruptedPolesCount", "3", "4");
        public SelectionProperty IsWithdrawable { get; } = new SelectionProperty("MC.SW.IsWithdrawable", "No", "Yes");
        public SelectionProperty HasRemoteOpening { get; } = new SelectionProperty("MC.SW.HasRemoteOpening", "No", "Yes");
        public SelectionProperty IsBreakingVisible { get; } = new SelectionProperty("MC.SW.IsBreakingVisible", "No", "Yes");
        public SelectionProperty HasMotorMechanism { get; } = new SelectionProperty("MC.SW.HasMotorMechanism", "No", "Yes");
        public SelectionProperty Icm { get; } = new SelectionProperty("MC.SW.Icm", "15", "30");
        public SelectionProperty Icw { get; } = new SelectionProperty("MC.SW.Icw", "3", "8");
        public SelectionProperty IcwBreakingTime { get; } = new SelectionProperty("MC.SW.IcwBreakingTime", "1");

        public override Solution BuildSolution()
        {
            return new SwitchSolution { SolutionLabel = string.Format("{0} - {1} - {2}A", Range.Value, Designation.Value, Rating.Value) };
        }
    }
}
