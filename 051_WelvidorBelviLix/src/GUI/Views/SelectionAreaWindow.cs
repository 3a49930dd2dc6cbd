using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The selection area dialog (its view model holds the area's values and the chosen operation).
    /// </summary>
    public class SelectionAreaWindow : WindowBase
    {
    }
}
