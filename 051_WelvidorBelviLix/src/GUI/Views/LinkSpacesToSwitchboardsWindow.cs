using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The link spaces to switchboards dialog (its view model holds what it shows).
    /// </summary>
    public class LinkSpacesToSwitchboardsWindow : WindowBase
    {
    }
}
