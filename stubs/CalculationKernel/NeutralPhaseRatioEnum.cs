// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalResources
{
    public enum NeutralPhaseRatioEnum { None = 0, Full = 1, Reduced = 2, Half = 3, Oversized = 4 }
}
