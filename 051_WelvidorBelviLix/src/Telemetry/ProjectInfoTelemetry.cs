/*
 * Wraps another project telemetry provider and sets three more properties on the bundle it
 * returns; the values are fixed when the object is built.
 */
namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// Adds the project's dataset size (MB), file sharing and project management (BIM 360) to a
    /// project telemetry message.
    /// </summary>
    class ProjectInfoTelemetry : ProjectTelemetryBase
    {
        private readonly double datasetSize;
        private readonly bool isWorkShared;
        private readonly bool isBim360;

        public ProjectInfoTelemetry(IProjectTelemetryProvider decorable, double datasetSize, bool isWorkShared, bool isBim360) : base(decorable)
        {
            this.datasetSize = datasetSize;
            this.isWorkShared = isWorkShared;
            this.isBim360 = isBim360;
        }

        public override DataBundle GetDataBundle()
        {
            DataBundle bundle = Decorable?.GetDataBundle() ?? base.GetDataBundle();
            // Invariant culture keeps a dot as the decimal separator, so 12.5 is written "12.5"
            // whatever the system locale.
            bundle.SetProperty(TelemetryProperties.DatasetFileSize, datasetSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Booleans are written as "True" or "False".
            bundle.SetProperty(TelemetryProperties.FileSharing, isWorkShared.ToString());
            bundle.SetProperty(TelemetryProperties.ProjectManagement, isBim360.ToString());
            return bundle;
        }
    }
}
