using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The select panels dialog (its view model holds what it shows).
    /// </summary>
    public class SelectPanelsWindow : WindowBase
    {
    }
}
