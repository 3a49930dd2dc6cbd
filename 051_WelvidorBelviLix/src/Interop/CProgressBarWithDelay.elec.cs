// BelviLix element and calculation layer (Welvidor.BelviLix): the delayed progress as a step counter for view models.
using Welvidor.WPFAPI.ViewModels.Dialogs;

namespace Welvidor.BelviLix
{
    public partial class CProgressBarWithDelay : IProgressStepper
    {
        void IProgressStepper.Step() => step();
    }
}
