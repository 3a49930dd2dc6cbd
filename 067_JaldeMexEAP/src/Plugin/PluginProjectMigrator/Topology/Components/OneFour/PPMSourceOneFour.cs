/*
 * Declares the one-four migration component for the NetSource block name. Migration is inherited
 * unchanged from PPMComponentOneFour.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMSourceOneFour:PPMComponentOneFour, ISourceBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetSource; }
        }
    }
}
