using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>What the BOM report reports: the template type used.</summary>
    public class ReportBOMTelemetryInfo : TelemetryBaseInfo
    {
        public string BOMType { get; set; }
    }
}
