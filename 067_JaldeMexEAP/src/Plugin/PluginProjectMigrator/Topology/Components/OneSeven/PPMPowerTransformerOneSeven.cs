/*
 * Migrates the power transformer component for OneSeven; only the key is supplied and all
 * migration steps are inherited.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMPowerTransformerOneSeven : PPMComponentOneSeven, IPowerTransformerBase
  {
    /// <summary>
    /// The inherited Migrate matches NetPowerTransformer against the source bunch to find where
    /// attributes and position come from.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetPowerTransformer;
      }
    }
  }
}
