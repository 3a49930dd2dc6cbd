using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The symbol selection dialog (its view model holds what it shows).
    /// </summary>
    public class SymbolSelectionWindow : WindowBase
    {
    }
}
