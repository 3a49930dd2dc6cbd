/*
 * Migrates the load component for OneSeven, with the base class doing the migration itself.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMLoadOneSeven : PPMComponentOneSeven, ILoadBase
  {
    /// <summary>
    /// The inherited Migrate uses NetLoad to find the source component whose attributes and
    /// insertion point it copies.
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
