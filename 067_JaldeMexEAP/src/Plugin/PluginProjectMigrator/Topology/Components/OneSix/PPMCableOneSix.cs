/*
 * Identifies the cable block for the OneSix component family. Key returns NetCable, and nothing
 * else is overridden.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
    public class PPMCableOneSix : PPMComponentOneSix, ICableBase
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
