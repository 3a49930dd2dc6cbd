// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalResources.Neutral.Utilities
{
    /// <summary>Regulation area and report template settings shared by the kernel.</summary>
    public class ElectricalResourcesResources
    {
        public static ElectricalResourcesResources Instance { get; } = new ElectricalResourcesResources();
        public bool IsRegulationAreaSupported { get; set; }
        public string RegulationAreaSetting { get; set; } = Constants.InternationalIEC;
        public string ReportTemplatesDirectory { get; set; }
    }
}
