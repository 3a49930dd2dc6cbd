// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    public class LVSwitchBoardDisplayResult : DisplayResult
    {
        public DoubleElectricalProperty Current { get; } = new DoubleElectricalProperty("DR.LVS.Current");
    }
}
