using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The manage element groups dialog (its view model holds what it shows).
    /// </summary>
    public class ManageElementGroupsWindow : WindowBase
    {
    }
}
