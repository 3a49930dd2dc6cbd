using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The distribution box dialog.
    /// </summary>
    public class GenericDistributionBoxWindow : WindowBase
    {
    }
}
