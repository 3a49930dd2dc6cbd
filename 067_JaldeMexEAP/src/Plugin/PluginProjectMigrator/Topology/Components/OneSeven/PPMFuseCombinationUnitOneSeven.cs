/*
 * Migrates the fuse combination unit for OneSeven; apart from its key, all behaviour comes from
 * the base class.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMFuseCombinationUnitOneSeven : PPMComponentOneSeven, IFuseCombinationUnitBase
  {
    /// <summary>
    /// The inherited Migrate matches NetFuseCombinationUnit against the source bunch and throws if
    /// no component matches.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetFuseCombinationUnit;
      }
    }
  }
}
