/*
 * Migrates the fuse combination unit for OneSix, with all migration steps inherited from the base
 * class.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMFuseCombinationUnitOneSix : PPMComponentOneSix, IFuseCombinationUnitBase
  {
    /// <summary>
    /// The inherited Migrate uses NetFuseCombinationUnit to select the first matching source
    /// component and throws if none exists.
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
