/*
 * Declares the one-four migration component for the NetLvNetworkFeeder block name. It uses the
 * inherited PPMComponentOneFour migration without any override.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMLvNetworkFeederOneFour:PPMComponentOneFour, ILvNetworkFeederBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetLvNetworkFeeder; }
        }
    }
}
