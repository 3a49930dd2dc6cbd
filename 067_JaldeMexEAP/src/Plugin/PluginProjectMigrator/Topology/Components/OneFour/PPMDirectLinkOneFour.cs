/*
 * Declares the one-four migration component for the NetDirectLink block name. It uses the shared
 * base migration without change.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMDirectLinkOneFour: PPMComponentOneFour, IDirectLinkBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetDirectLink; }
        }
    }
}
