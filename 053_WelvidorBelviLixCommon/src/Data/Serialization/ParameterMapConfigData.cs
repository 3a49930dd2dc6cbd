using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// What the parameter map dialog edits: the map, and which of its domains is this side's
    /// (local) and which the other's (remote).
    /// </summary>
    public class ParameterMapConfigData
    {
        public ParameterMap Mapping { get; set; }

        public ParameterDomain LocalDomain { get; set; }

        public ParameterDomain RemoteDomain { get; set; }
    }
}
