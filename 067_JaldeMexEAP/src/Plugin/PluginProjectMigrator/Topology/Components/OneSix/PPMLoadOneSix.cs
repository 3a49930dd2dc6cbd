/*
 * Migrates the load component for OneSix, reusing the inherited migration.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMLoadOneSix : PPMComponentOneSix, ILoadBase
  {
    /// <summary>
    /// The inherited Migrate uses NetLoad to find the source component and throws if it is missing.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetLoad;
      }
    }
  }
}
