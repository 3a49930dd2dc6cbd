// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions;

    public class FuseCombinationUnitSolution : Solution
    {
        /// <summary>Breaking capacity of the phase fuses, kA.</summary>
        public double PhaseBreakingCapacity { get; set; }

        public string Poles { get; set; }
    }
}
