// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    /// <summary>The result fields shown for a component's solution.</summary>
    public abstract class DisplayResult
    {
        public StringElectricalProperty SolutionLabel { get; } = new StringElectricalProperty("DR.ATT.SolutionLabel");
        public StringElectricalProperty Polarity { get; } = new StringElectricalProperty("DR.ATT.Polarity");
    }
}
