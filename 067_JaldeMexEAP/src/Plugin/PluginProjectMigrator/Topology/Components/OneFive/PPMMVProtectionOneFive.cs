/*
 * Migrates the MV protection component through the inherited Migrate by matching source components
 * keyed NetMVProtection.
 */
using System.Xml.Serialization;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMMVProtectionOneFive : PPMComponentOneFive, IMVProtectionBase
    {
        public override NetBlockNameEnumerator Key => NetBlockNameEnumerator.NetMVProtection;
    }
}
