// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    /// <summary>The result fields shown for a component's solution.</summary>
    public abstract class DisplayResult
    {
        /// <param name="prefix">The start of the keys of this kind of result (ES.DPS.CB a breaker's).</param>
        protected DisplayResult(string prefix = "DR.ATT")
        {
            SolutionLabel = new StringElectricalProperty(prefix + ".SolutionLabel");
            Polarity = new StringElectricalProperty(prefix + ".Polarity");
        }
        public StringElectricalProperty SolutionLabel { get; }
        public StringElectricalProperty Polarity { get; }
    }
}
