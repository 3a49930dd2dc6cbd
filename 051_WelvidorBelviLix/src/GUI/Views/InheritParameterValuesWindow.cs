using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The inherit parameter values dialog (its view model holds what it shows).
    /// </summary>
    public class InheritParameterValuesWindow : WindowBase
    {
    }
}
