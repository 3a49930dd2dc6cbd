/*
 * Migrates the load component through the inherited Migrate by matching source components keyed
 * NetLoad.
 */
using System.Xml.Serialization;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMLoadOneFive : PPMComponentOneFive, ILoadBase
    {
        public override NetBlockNameEnumerator Key => NetBlockNameEnumerator.NetLoad;
    }
}
