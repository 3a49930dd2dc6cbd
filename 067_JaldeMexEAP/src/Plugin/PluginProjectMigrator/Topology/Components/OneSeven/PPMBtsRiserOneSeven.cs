/*
 * Migrates the Bts riser component for OneSeven; the inherited Migrate does all the work once it
 * has this key.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMBtsRiserOneSeven : PPMComponentOneSeven, IBtsRiserBase
  {
    /// <summary>
    /// The inherited Migrate uses NetBtsRiser to find the matching source component, and throws if
    /// there is none.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetBtsRiser;
      }
    }
  }
}
