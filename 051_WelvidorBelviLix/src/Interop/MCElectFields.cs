// BelviLix element and calculation layer (Welvidor.BelviLix): the shared parameters of an electrical circuit.
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public static class MCElectFields
    {
        /// <summary>The length added to the circuit's longest branch (the circuit's own cable length).</summary>
        public const CSharedParamId MCCableLength = CSharedParamId.MCCableLength;

        /// <summary>The length of the cable from the switchboard to the circuit.</summary>
        public const CSharedParamId MCSupplyCableLength = CSharedParamId.MCSupplyCableLength;

        public const CSharedParamId MCLongestBranchLength = CSharedParamId.MCLongestBranchLength;
    }
}
