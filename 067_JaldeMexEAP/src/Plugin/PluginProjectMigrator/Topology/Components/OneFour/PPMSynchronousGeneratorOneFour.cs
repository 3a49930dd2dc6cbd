/*
 * Declares the one-four migration component for the NetSynchronousGenerator block name. It relies
 * entirely on the shared PPMComponentOneFour migration.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMSynchronousGeneratorOneFour : PPMComponentOneFour, ISynchronousGeneratorBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetSynchronousGenerator; }
        }
    }
}
