using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The diversity factor dialog (its view model holds what it shows).
    /// </summary>
    public class DiversityFactorWindow : WindowBase
    {
    }
}
