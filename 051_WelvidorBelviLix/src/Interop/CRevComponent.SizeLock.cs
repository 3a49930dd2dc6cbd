// BelviLix element and calculation layer (Welvidor.BelviLix): a component product's size lock.
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevComponent
    {
        /// <summary>Whether the component's type keeps its size (its adjustment lock is set), so it is not sized automatically.</summary>
        public bool sizeLock => familySymbol?.LookupParameter(CSharedParamId.MC_INSTANCE_ADJUSTMENT_LOCK.ToString())?.AsInteger() > 0;
    }
}
