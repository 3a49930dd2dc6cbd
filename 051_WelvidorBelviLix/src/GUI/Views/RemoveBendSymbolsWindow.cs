using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The remove bend symbols dialog (its view model holds what it shows).
    /// </summary>
    public class RemoveBendSymbolsWindow : WindowBase
    {
    }
}
