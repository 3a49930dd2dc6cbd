// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    public class CircuitBreakerDisplayResult : DisplayResult
    {
        public DoubleElectricalProperty Rating { get; } = new DoubleElectricalProperty("DR.CB.Rating");
        public DoubleElectricalProperty BreakingCapacity { get; } = new DoubleElectricalProperty("DR.CB.BreakingCapacity");
    }
}
