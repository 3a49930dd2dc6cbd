/*
 * Declares the one-five migration component for the NetBusbar block name. Everything else is
 * inherited from PPMComponentOneFive without any override.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMBusbarOneFive : PPMComponentOneFive, IBusbarBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetBusbar; }
        }
    }
}
