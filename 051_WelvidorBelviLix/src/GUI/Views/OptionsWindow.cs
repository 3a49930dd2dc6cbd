using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The add-in's options dialog (its view model, CRevOptionsVM, holds what it shows).
    /// </summary>
    public class OptionsWindow : WindowBase
    {
    }
}
