// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.SRP.Discrimination
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;

    /// <summary>A fuse as a protection device.</summary>
    public class FuseDevice : IFuseProtectionChoice
    {
        public FuseDevice(string technology, string fuseType, string fuseSize, double rating)
        {
            Technology = technology; FuseType = fuseType; FuseSize = fuseSize; Rating = rating;
        }
        public string Technology { get; }
        public string FuseType { get; }
        public string FuseSize { get; }
        public double Rating { get; }
    }
}
