/*
 * Identifies the LvNetworkFeeder block for the OneThree component family. Key returns
 * NetLvNetworkFeeder, and nothing else is overridden here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneThree
{
    public class PPMLvNetworkFeederOneThree : PPMComponentOneThree, ILvNetworkFeederBase
    {
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetLvNetworkFeeder;
            }
        }
    }
}
