using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The elvsystem diagram dialog (its view model holds what it shows).
    /// </summary>
    public class ELVSystemDiagramWindow : WindowBase
    {
    }
}
