using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The electrical calculation dialog (its view model holds what it shows).
    /// </summary>
    public class ElectricalCalculationWindow : WindowBase
    {
    }
}
