/*
 * Telemetry client: a life-span bounded object with an Id that raises TelemetryRequest events.
 */
using Welvidor.BelviLix.Common.Utility.Misc;
using System;

namespace Welvidor.BelviLix.Telemetry
{
    public interface ITelemetryClient : ILifeSpanBounded
    {
        event EventHandler<TelemetryRequestEventArgs> TelemetryRequest;
        Guid Id { get; }
    }
}
