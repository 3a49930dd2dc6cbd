/*
 * Migrates the inhibit component through the inherited Migrate by matching source components keyed
 * NetInhibit.
 */
using System.Xml.Serialization;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMInhibitOneFive : PPMComponentOneFive, IInhibitBase
    {
        public override NetBlockNameEnumerator Key => NetBlockNameEnumerator.NetInhibit;
    }
}
