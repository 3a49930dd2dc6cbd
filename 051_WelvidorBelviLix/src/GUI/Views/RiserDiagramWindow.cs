using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The riser diagram dialog (its view model holds what it shows).
    /// </summary>
    public class RiserDiagramWindow : WindowBase
    {
    }
}
