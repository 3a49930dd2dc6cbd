/*
 * Migrates the power transformer through the inherited Migrate by matching source components keyed
 * NetPowerTransformer.
 */
using System.Xml.Serialization;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMPowerTransformerOneFive : PPMComponentOneFive, IPowerTransformerBase
    {
        public override NetBlockNameEnumerator Key => NetBlockNameEnumerator.NetPowerTransformer;
    }  
}
