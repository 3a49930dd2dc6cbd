/*
 * Declares saving a batch of telemetry events and loading them back later.
 */
using System.Collections.Generic;

namespace ZalroRex.Lib.Services
{
    internal interface IEventFileService
    {
        void SaveEvents(IEnumerable<TelemetryEvent> events);
        IEnumerable<TelemetryEvent> LoadEvents();
    }
}
