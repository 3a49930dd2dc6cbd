using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Lists the design areas to link the fire hydrants to.
    /// </summary>
    public class FireHydrantToDesignAreas : WindowBase
    {
    }
}
