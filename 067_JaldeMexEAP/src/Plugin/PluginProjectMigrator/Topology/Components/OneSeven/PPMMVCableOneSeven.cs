/*
 * Migrates the MV cable component for OneSeven by reusing the inherited migration.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMMVCableOneSeven : PPMComponentOneSeven, IMVCableBase
  {
    /// <summary>
    /// The inherited Migrate uses NetMVCable to select the source component and copy its attributes
    /// and position.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetMVCable;
      }
    }
  }
}
