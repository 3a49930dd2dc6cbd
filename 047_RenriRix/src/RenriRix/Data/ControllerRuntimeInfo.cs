using RenriRix.Data.Report;

namespace RenriRix.Data
{
    /// <summary>
    /// What the host tells the controller at start: names to use and the applications it runs in.
    /// </summary>
    public class ControllerRuntimeInfo
    {
        public string TempDirName { get; set; }
        public string DialogTitle { get; set; }
        public string EOWPNamePrefix { get; set; }
        public ReportApplicationInfo Application { get; set; }
        public ReportApplicationInfo BelviLix { get; set; }
        public ReportApplicationInfo Platform { get; set; }
    }
}
