using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The part numbering settings dialog (its view model holds the settings).
    /// </summary>
    public class PartNumberingWindow : WindowBase
    {
    }
}
