// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions
{
    /// <summary>A catalogue choice for a component.</summary>
    public abstract class Solution
    {
        public string SolutionLabel { get; set; }
    }
}
