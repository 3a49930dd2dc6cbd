using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The system type manager; its colour buttons run the external UI callback.
    /// </summary>
    public class SystemTypeManagerWindow : WindowBase
    {
    }
}
