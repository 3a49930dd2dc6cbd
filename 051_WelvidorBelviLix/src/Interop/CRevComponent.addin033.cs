// BelviLix element and calculation layer (Welvidor.BelviLix): a component product's size lock.
namespace Welvidor.BelviLix
{
    public partial class CRevComponent
    {
        /// <summary>Whether the component keeps its size (no automatic sizing).</summary>
        public bool sizeLock { get; set; }
    }
}
