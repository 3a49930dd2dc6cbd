// BelviLix element and calculation layer (Welvidor.BelviLix): the shared parameters of the space and system codes the branch tools carry over.
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public static class if_defs
    {
        /// <summary>The element's attribute (its part of the installation).</summary>
        public const CSharedParamId SpaceCads_Attribute_ID = CSharedParamId.SpaceCads_Attribute;

        /// <summary>The element's MEP system code.</summary>
        public const CSharedParamId SpaceCads_MEP_systemcode_ID = CSharedParamId.SpaceCads_MEP_systemcode;
    }
}
