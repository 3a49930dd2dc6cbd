/*
 * Declares the one-four migration component for the NetLighting block name. The shared
 * PPMComponentOneFour migration is used as is.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMLightingLoadOneFour:PPMComponentOneFour, ILightingLoadBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetLighting; }
        }
    }
}
