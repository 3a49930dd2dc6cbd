/*
 * Identifies the capacitor block for the OneSix component family. Key returns NetCapacitor, and
 * nothing else is overridden here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
    public class PPMCapacitorOneSix : PPMComponentOneSix, ICapacitorBase
    {
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetCapacitor;
            }
        }
    }
}
