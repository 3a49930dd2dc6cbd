using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The panel border arrow dialog; its symbol button runs the external UI callback.
    /// </summary>
    public class PanelBorderArrowWindow : WindowBase
    {
    }
}
