/*
 * Holds the ribbon's utility commands for drawing and generating networks, both created with this
 * panel as their way back to the ribbon.
 */
namespace JaldeMex.EAP.Plugin.Ribbon
{
    using JaldeMex.EAP.Plugin.Ribbon.Utility;
    using JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork;

    internal class UtilityPanel
    {
        internal JaldeMex.EAP.Plugin.Ribbon.SERibbon Ribbon { get; private set; }

        internal NetworkDraw Networkdraw { get; private set; }

        internal NetworkGenie NetworkGenie { get; private set; }

        /// <summary>
        /// Ribbon is assigned before the tools are constructed, so it is available to them through
        /// this panel.
        /// </summary>
        public UtilityPanel(Plugin.Ribbon.SERibbon ribbon)
        {
            this.Ribbon = ribbon;
            this.Networkdraw = new NetworkDraw(this);
            this.NetworkGenie = new NetworkGenie(this);
        }
    }
}
