// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions;

    public class CircuitBreakerSolution : Solution
    {
        public string IBreakDesignation { get; set; }
        public string Protection { get; set; }
        public double Rating { get; set; }
        public string Poles { get; set; }
        public string StandardTypeOf { get; set; }
        public string BddBreakerId { get; set; }
    }
}
