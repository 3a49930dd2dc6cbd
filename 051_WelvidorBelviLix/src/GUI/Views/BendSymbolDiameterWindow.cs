using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The bend symbol diameter table editor.
    /// </summary>
    public class BendSymbolDiameterWindow : WindowBase
    {
    }
}
