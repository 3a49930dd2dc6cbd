/*
 * Migrates the direct-link component through the inherited Migrate by matching source components
 * keyed NetDirectLink.
 */
using System.Xml.Serialization;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMDirectLinkOneFive : PPMComponentOneFive, IDirectLinkBase
    {
        public override NetBlockNameEnumerator Key => NetBlockNameEnumerator.NetDirectLink;
    }
}
