namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// Why a project telemetry message is sent.
    /// </summary>
    public enum ProjectTelemetryTrigger
    {
        ApplicationStarted,
        ApplicationClosed,
        UnexpectedError
    }
}
