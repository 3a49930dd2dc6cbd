/*
 * Identifies the inhibit block for the OneThree component family. Key returns NetInhibit, and
 * nothing else is overridden here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneThree
{
    public class PPMInhibitOneThree : PPMComponentOneThree, IInhibitBase
    {
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetInhibit;
            }
        }
    }
}
