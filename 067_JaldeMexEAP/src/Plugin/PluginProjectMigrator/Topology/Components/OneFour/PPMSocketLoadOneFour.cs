/*
 * Declares the one-four migration component for the NetSocket block name. It uses the shared
 * PPMComponentOneFour migration without change.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMSocketLoadOneFour : PPMComponentOneFour, ISocketLoadBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetSocket; }
        }
    }
}
