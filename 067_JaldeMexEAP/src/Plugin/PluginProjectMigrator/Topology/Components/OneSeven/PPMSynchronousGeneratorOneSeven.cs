/*
 * Declares the one-seven migration component for the NetSynchronousGenerator block name. It
 * inherits the rest of its behaviour from PPMComponentOneSeven.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
    public class PPMSynchronousGeneratorOneSeven : PPMComponentOneSeven, ISynchronousGeneratorBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetSynchronousGenerator; }
        }
    }
}
