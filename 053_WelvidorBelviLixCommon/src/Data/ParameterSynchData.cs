/*
 * Carries a value to write to a target parameter, plus optional group totals. Each Has flag tells
 * whether its matching value is meaningful, and the constructor sets both flags to false and both
 * values to zero.
 */
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data
{
    public class ParameterSynchData
    {
        public ParameterSynchData(IParameterIdentifier target, object data)
        {
            Target = target;
            Data = data;
            HasGroupSumValue = false;
            GroupSumValue = 0;
            GroupDeviceCount = 0;
            HasGroupDeviceCount = false;
        }

        public object Data { get; set; }

        public IParameterIdentifier Target { get; set; }

        public bool HasGroupSumValue { get; set; }

        public double GroupSumValue { get; set; }

        public bool HasGroupDeviceCount { get; set; }

        public int GroupDeviceCount { get; set; }
    }
}
