using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The vavschedules dialog (its view model holds what it shows).
    /// </summary>
    public class VAVSchedulesWindow : WindowBase
    {
    }
}
