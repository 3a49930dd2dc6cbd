/*
 * Migrates the MV protection component for OneSeven; everything except the key is inherited.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMMVProtectionOneSeven : PPMComponentOneSeven, IMVProtectionBase
  {
    /// <summary>
    /// The inherited Migrate uses NetMVProtection to find the first matching source component and
    /// throws if none exists.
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
