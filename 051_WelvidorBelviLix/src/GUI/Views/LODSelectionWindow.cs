using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The lodselection dialog (its view model holds what it shows).
    /// </summary>
    public class LODSelectionWindow : WindowBase
    {
    }
}
