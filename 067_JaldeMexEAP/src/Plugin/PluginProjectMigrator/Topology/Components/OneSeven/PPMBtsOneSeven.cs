/*
 * Migrates the Bts component for OneSeven by reusing the inherited migration and supplying only
 * its key.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMBtsOneSeven : PPMComponentOneSeven, IBtsBase
  {
    /// <summary>
    /// The inherited Migrate uses this value to pick the NetBts component out of the source bunch.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetBts;
      }
    }
  }
}
