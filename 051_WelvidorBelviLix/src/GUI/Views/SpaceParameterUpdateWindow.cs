using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The space parameter update dialog (its view model holds what it shows).
    /// </summary>
    public class SpaceParameterUpdateWindow : WindowBase
    {
    }
}
