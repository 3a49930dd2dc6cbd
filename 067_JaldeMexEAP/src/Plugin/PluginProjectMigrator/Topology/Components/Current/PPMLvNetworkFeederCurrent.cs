/*
 * Identifies the LvNetworkFeeder block during current-format migration. Key returns
 * NetLvNetworkFeeder, and all other migration behaviour is inherited from PPMComponentCurrent.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.NetUI.ComponentBase;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    public class PPMLvNetworkFeederCurrent : PPMComponentCurrent, ILvNetworkFeederBase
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
