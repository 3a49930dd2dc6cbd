/*
 * Declares the one-four migration component for the NetInhibit block name. Its migration is
 * entirely the shared PPMComponentOneFour step.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMInhibitOneFour:PPMComponentOneFour, IInhibitBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetInhibit; }
        }
    }
}
