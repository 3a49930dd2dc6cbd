using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The simple selection list dialog (its view model holds what it shows).
    /// </summary>
    public class SimpleSelectionListWindow : WindowBase
    {
    }
}
