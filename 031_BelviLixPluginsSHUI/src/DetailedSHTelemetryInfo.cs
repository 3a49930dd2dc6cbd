using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>What the detail update reports: the time it took and how many families it updated.</summary>
    public class DetailedSHTelemetryInfo : TelemetryBaseInfo
    {
        public string CostTime { get; set; }

        public int HDFamilyCount { get; set; }
    }
}
