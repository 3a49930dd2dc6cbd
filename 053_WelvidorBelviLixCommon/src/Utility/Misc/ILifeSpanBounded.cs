using System;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Something that lives for a while (a command run, the application): it tells when its life
    /// starts and ends.
    /// </summary>
    public interface ILifeSpanBounded
    {
        event EventHandler LifeSpanStarted;

        event EventHandler LifeSpanEnded;
    }
}
