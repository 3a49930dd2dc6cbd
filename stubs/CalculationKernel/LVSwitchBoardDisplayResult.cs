// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    public class LVSwitchBoardDisplayResult : DisplayResult
    {
        public LVSwitchBoardDisplayResult() : base("ES.DPS.LVS") { }
        public DoubleElectricalProperty Rating { get; } = new DoubleElectricalProperty("ES.DPS.LVS.Rating");
        public DoubleElectricalProperty Current { get; } = new DoubleElectricalProperty("ES.DPS.LVS.Current");
    }
}
