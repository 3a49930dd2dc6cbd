/*
 * Declares the one-four migration component for the NetFuseCombinationUnit block name. It relies
 * entirely on the inherited PPMComponentOneFour migration.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
   public class PPMFuseCombinationUnitOneFour:PPMComponentOneFour, IFuseCombinationUnitBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetFuseCombinationUnit; }
        }
    }
}
