/*
 * Identifies the MV protection block during current-format migration. Key returns NetMVProtection,
 * and all other behaviour is inherited unchanged from PPMComponentCurrent.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.NetUI.ComponentBase;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    public class PPMMVProtectionCurrent : PPMComponentCurrent, IMVProtectionBase
    {
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetMVProtection;
            }
        }
    }
}
