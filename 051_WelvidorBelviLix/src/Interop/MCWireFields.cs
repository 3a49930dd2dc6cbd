// BelviLix element and calculation layer (Welvidor.BelviLix): the shared parameters of a wire.
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public static class MCWireFields
    {
        /// <summary>The length of the wire's cable.</summary>
        public const CSharedParamId MCCableLength = CSharedParamId.MCCableLength;
    }
}
