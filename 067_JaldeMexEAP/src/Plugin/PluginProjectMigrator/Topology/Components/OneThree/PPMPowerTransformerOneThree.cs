/*
 * Identifies the power transformer block for the OneThree component family. Key returns
 * NetPowerTransformer, and nothing else is overridden here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneThree
{
    public class PPMPowerTransformerOneThree : PPMComponentOneThree, IPowerTransformerBase
    {
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetPowerTransformer;
            }
        }
    }
}
