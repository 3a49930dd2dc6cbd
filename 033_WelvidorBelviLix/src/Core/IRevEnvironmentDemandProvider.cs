using System.Collections.Generic;

namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// The demands of one command or feature.
    /// </summary>
    public interface IRevEnvironmentDemandProvider
    {
        IList<IRevEnvironmentDemand> environmentDemands { get; }
    }
}
