/*
 * Identifies the busbar block for the OneSix component family. Key returns NetBusbar, and nothing
 * else is overridden.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
    public class PPMBusbarOneSix: PPMComponentOneSix, IBusbarBase
    { 
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetBusbar;
            }
        }
    }
}
