using System;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Something that tells when its life starts and ends (a command run, a session), so that
    /// telemetry can follow it.
    /// </summary>
    public interface ILifeSpanBounded
    {
        event EventHandler LifeSpanStarted;

        event EventHandler LifeSpanEnded;
    }
}
