/*
 * Migrates the fuse combination unit through the inherited Migrate by selecting source components
 * keyed NetFuseCombinationUnit.
 */
using System.Xml.Serialization;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMFuseCombinationUnitOneFive : PPMComponentOneFive, IFuseCombinationUnitBase
    {
        public override NetBlockNameEnumerator Key => NetBlockNameEnumerator.NetFuseCombinationUnit;
    }
}
