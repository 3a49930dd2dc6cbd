using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    public partial class CExtPipeSeriesDataInjection
    {
        /// <summary>The dataset's pipe series, injected into the picked element.</summary>
        private protected override IRevMCInjectable fetchInjectable()
        {
            return new PipeSeriesInjectable();
        }
    }
}
