using System;

namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// Adds the host platform (Revit version and language) to a project telemetry message, and the
    /// project's id where the message is about a project session.
    /// </summary>
    class ProjectPlatformTelemetry : ProjectTelemetryBase
    {
        private readonly Guid? projectId;

        private ProjectPlatformTelemetry(IProjectTelemetryProvider decorable, Guid? projectId) : base(decorable)
        {
            this.projectId = projectId;
        }

        /// <summary>
        /// The first part of a message about a project session.
        /// </summary>
        public static ProjectPlatformTelemetry NewDefault(ProjectTelemetry session)
        {
            return new ProjectPlatformTelemetry(null, session.Id);
        }

        public static ProjectPlatformTelemetry NewDefault(IProjectTelemetryProvider decorable)
        {
            return new ProjectPlatformTelemetry(decorable, null);
        }

        public override DataBundle GetDataBundle()
        {
            DataBundle bundle = Decorable?.GetDataBundle() ?? base.GetDataBundle();
            DataBundle.GetApplicationRevitTelemetryData(out string revitVersion, out string revitLanguage);
            bundle.SetProperty(TelemetryProperties.Platform, revitVersion ?? string.Empty);
            bundle.SetProperty(TelemetryProperties.PlatformLng, revitLanguage ?? string.Empty);
            if (projectId.HasValue)
                bundle.SetProperty(TelemetryProperties.ProjectID, projectId.Value.ToString());
            return bundle;
        }
    }
}
