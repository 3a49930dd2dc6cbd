/*
 * Migrates the MV protection component for OneSix; only the key is defined here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMMVProtectionOneSix : PPMComponentOneSix, IMVProtectionBase
  {
    /// <summary>
    /// The inherited Migrate uses NetMVProtection to select the matching source component and
    /// throws if none is found.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetMVProtection;
      }
    }
  }
}
