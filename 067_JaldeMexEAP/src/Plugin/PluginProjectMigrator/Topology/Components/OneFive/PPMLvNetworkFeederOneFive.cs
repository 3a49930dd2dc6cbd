/*
 * Migrates the LV network feeder through the inherited Migrate by matching source components keyed
 * NetLvNetworkFeeder.
 */
using System.Xml.Serialization;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMLvNetworkFeederOneFive : PPMComponentOneFive, ILvNetworkFeederBase
    {
        public override NetBlockNameEnumerator Key => NetBlockNameEnumerator.NetLvNetworkFeeder;
    }
}
