/*
 * Declares the one-four migration component for the NetSwitch block name. It relies on the
 * inherited migration step.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMSwitchOneFour:PPMComponentOneFour, ISwitchBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetSwitch; }
        }
    }
}
