namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// What made the project telemetry be sent; its value is the name sent with it.
    /// </summary>
    public struct ProjectTelemetryTrigger
    {
        public static readonly ProjectTelemetryTrigger ApplicationStarted = new ProjectTelemetryTrigger("ApplicationStarted");

        public static readonly ProjectTelemetryTrigger ApplicationClosed = new ProjectTelemetryTrigger("ApplicationClosed");

        public static readonly ProjectTelemetryTrigger UnexpectedError = new ProjectTelemetryTrigger("UnexpectedError");

        private ProjectTelemetryTrigger(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
