/*
 * Migrates the source component for OneSix by reusing the inherited migration.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMSourceOneSix : PPMComponentOneSix, ISourceBase
  {
    /// <summary>
    /// The inherited Migrate uses NetSource to look up the matching component and throws if it is
    /// absent.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetSource;
      }
    }
  }
}
