// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalResources
{
    public enum SwitchgearStandardTypeOf { Domestic, Industrial }
}
