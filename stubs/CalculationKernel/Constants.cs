// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalResources.Neutral.Utilities
{
    public static class Constants
    {
        public const string InternationalIEC = "IEC";
        public const string en_GB = "en-GB";
    }
}
