/*
 * Declares the one-five migration component for the NetCable block name. It inherits the rest of
 * its behaviour from PPMComponentOneFive unchanged.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMCableOneFive : PPMComponentOneFive, ICableBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetCable; }
        }
    }
}
