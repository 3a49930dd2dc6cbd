/*
 * Keeps the owning ribbon and creates an EcodialHelp helper, handing it this panel.
 */
using JaldeMex.EAP.Plugin.Ribbon.Ecodial;

namespace JaldeMex.EAP.Plugin.Ribbon
{
    class EcodialPanel
    {
        internal SERibbon Ribbon { get; private set; }

		internal Ecodial.EcodialHelp EcodialHelp { get; private set; }

        public EcodialPanel(SERibbon ribbon)
        {
            Ribbon = ribbon;
            EcodialHelp = new EcodialHelp(this);
        }
    }
}
