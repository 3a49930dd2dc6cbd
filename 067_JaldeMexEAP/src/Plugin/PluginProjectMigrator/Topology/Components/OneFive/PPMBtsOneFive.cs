/*
 * Declares the one-five migration component for the NetBts block name. All of its other behaviour
 * comes unchanged from PPMComponentOneFive.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMBtsOneFive : PPMComponentOneFive, IBtsBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetBts; }
        }
    }
}
