using System.Collections.Generic;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A demand provider that starts empty; callers add the demands.
    /// </summary>
    public class CRevDefaultEnvDemandProvider : IRevEnvironmentDemandProvider
    {
        public IList<IRevEnvironmentDemand> environmentDemands { get; } = new List<IRevEnvironmentDemand>();
    }
}
