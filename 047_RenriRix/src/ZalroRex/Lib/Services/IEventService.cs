using System.Collections.Generic;

namespace ZalroRex.Lib.Services
{
    /// <summary>
    /// Queues telemetry events, sends them to the server and keeps unsent ones in a file.
    /// </summary>
    internal interface IEventService
    {
        bool AddEvent(TelemetryEvent telemetryEvent);
        bool Stop();
        List<TelemetryEvent> DequeueAllEvents();
        void TryRestorePersistedEvents();
        void TryPersistEvents();
    }
}
