using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The domestic water device groups dialog (its view model holds what it shows).
    /// </summary>
    public class DomesticWaterDeviceGroupsWindow : WindowBase
    {
    }
}
