/*
 * Identifies the cable block for the OneThree component family. Key returns NetCable, and nothing
 * else is overridden.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneThree
{
    public class PPMCableOneThree : PPMComponentOneThree, ICableBase
    {
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetCable;
            }
        }
    }
}
