using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The merge parameter options dialog (its view model holds what it shows).
    /// </summary>
    public class MergeParameterOptionsWindow : WindowBase
    {
    }
}
