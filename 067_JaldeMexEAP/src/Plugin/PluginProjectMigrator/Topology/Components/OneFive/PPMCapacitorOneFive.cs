/*
 * Declares the one-five migration component for the NetCapacitor block name. All other behaviour,
 * including migration, comes unchanged from PPMComponentOneFive.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMCapacitorOneFive : PPMComponentOneFive, ICapacitorBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetCapacitor; }
        }
    }
}
