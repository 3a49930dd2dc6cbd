/*
 * Identifies the BTS block for the OneSix component family. Key returns NetBts, and nothing else
 * is overridden.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
    public class PPMBtsOneSix : PPMComponentOneSix, IBtsBase
    {
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetBts;
            }
        }
    }
}
