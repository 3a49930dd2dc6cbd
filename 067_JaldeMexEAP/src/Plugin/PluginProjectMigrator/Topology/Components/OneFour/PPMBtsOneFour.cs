/*
 * Declares the one-four migration component for the NetBts block name. It uses the shared
 * PPMComponentOneFour migration without any change.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMBtsOneFour:PPMComponentOneFour, IBtsBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetBts; }
        }
    }
}
