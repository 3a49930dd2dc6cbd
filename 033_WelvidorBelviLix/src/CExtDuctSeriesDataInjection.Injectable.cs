using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    public partial class CExtDuctSeriesDataInjection
    {
        /// <summary>The dataset's duct series, injected into the picked element.</summary>
        private protected override IRevMCInjectable fetchInjectable()
        {
            return new DuctSeriesInjectable();
        }
    }
}
