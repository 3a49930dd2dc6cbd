/*
 * Declares the one-four migration component for the NetCapacitor block name. It adds nothing
 * beyond the shared PPMComponentOneFour migration.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMCapacitorOneFour:PPMComponentOneFour, ICapacitorBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetCapacitor; }
        }
    }
}
