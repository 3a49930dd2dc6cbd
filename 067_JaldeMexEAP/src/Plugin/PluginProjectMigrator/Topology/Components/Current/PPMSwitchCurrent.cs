/*
 * Identifies the switch block during current-format migration. Key returns NetSwitch, and all
 * other behaviour is inherited unchanged from PPMComponentCurrent.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.NetUI.ComponentBase;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    public class PPMSwitchCurrent : PPMComponentCurrent, ISwitchBase
    {
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetSwitch;
            }
        }
    }
}
