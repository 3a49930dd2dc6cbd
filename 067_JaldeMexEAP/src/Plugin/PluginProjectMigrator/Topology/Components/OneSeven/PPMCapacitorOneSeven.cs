/*
 * Migrates the capacitor component for OneSeven; it supplies only its key and inherits everything
 * else.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMCapacitorOneSeven : PPMComponentOneSeven, ICapacitorBase
  {
    /// <summary>
    /// The inherited Migrate uses NetCapacitor to find the source component and throws if it is
    /// absent.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetCapacitor;
      }
    }
  }
}
