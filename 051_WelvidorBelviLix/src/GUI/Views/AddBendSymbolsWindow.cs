using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The add bend symbols dialog (its view model holds what it shows).
    /// </summary>
    public class AddBendSymbolsWindow : WindowBase
    {
    }
}
