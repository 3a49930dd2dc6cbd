namespace ZalroRex.Lib.Services
{
    /// <summary>
    /// Checks that an event's data stays within the size limits.
    /// </summary>
    internal interface IEventValidator
    {
        bool ValidateEvent(TelemetryEvent telemetryEvent);
    }
}
