using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The show elec conn node dialog (its view model holds what it shows).
    /// </summary>
    public class ShowElecConnNodeWindow : WindowBase
    {
    }
}
