/*
 * Declares the one-four migration component for the NetMVCable block name. It adds nothing beyond
 * the shared base migration step.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMMVCableOneFour:PPMComponentOneFour, IMVCableBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetMVCable; }
        }
    }
}
