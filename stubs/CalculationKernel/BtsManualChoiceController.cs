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

    /// <summary>Busbar trunking choice.</summary>
    public class BtsManualChoiceController : ManualChoiceController
    {
        public BtsManualChoiceController(ElectricalNetworkComponent owner, List<BtsApplicationTypeOf> applications) : base(owner) { }
        public SelectionProperty Range { get; } = new SelectionProperty("SOL.MAN.ATT.Range", "TrunkRange");
        public SelectionProperty Designation { get; } = new SelectionProperty("SOL.MAN.ATT.Designation", "TR160", "TR400", "TR800");
        public SelectionProperty Constitution { get; } = new SelectionProperty("SOL.MAN.ATT.Constitution", "Aluminium", "Copper");

        public override Solution BuildSolution()
        {
            return new CableSolution { SolutionLabel = string.Format("{0} - {1} - {2}", Range.Value, Designation.Value, Constitution.Value) };
        }
    }
}
