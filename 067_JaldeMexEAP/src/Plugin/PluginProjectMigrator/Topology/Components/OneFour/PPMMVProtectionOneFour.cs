/*
 * Declares the one-four migration component for the NetMVProtection block name. Its migration is
 * the inherited PPMComponentOneFour step unchanged.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMMVProtectionOneFour:PPMComponentOneFour, IMVProtectionBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetMVProtection; }
        }
    }
}
