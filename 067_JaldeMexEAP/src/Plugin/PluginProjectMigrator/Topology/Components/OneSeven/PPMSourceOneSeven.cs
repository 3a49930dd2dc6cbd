/*
 * Migrates the source component for OneSeven by supplying its key to the inherited migration.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMSourceOneSeven : PPMComponentOneSeven, ISourceBase
  {
    /// <summary>
    /// The inherited Migrate uses NetSource to pick the component from the source bunch and throws
    /// if it is absent.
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
