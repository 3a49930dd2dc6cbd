/*
 * Migrates the lighting load through the inherited Migrate by matching source components keyed
 * NetLighting, its attributes and position.
 */
using System.Xml.Serialization;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMLightingLoadOneFive: PPMComponentOneFive, ILightingLoadBase
    {
        public override NetBlockNameEnumerator Key => NetBlockNameEnumerator.NetLighting;
    }
}
