namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// Adds a command count (of the host's or of the add-in's commands) to a project telemetry
    /// message.
    /// </summary>
    class ProjectCommandCountTelemetry : ProjectTelemetryBase
    {
        private readonly TelemetryProperties property;
        private readonly int count;

        public ProjectCommandCountTelemetry(IProjectTelemetryProvider decorable, TelemetryProperties property, int count) : base(decorable)
        {
            this.property = property;
            this.count = count;
        }

        public override DataBundle GetDataBundle()
        {
            DataBundle bundle = Decorable?.GetDataBundle() ?? base.GetDataBundle();
            bundle.SetProperty(property, count);
            return bundle;
        }
    }
}
