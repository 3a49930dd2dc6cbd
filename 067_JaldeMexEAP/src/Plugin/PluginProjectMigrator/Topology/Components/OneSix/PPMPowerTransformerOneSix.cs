/*
 * Migrates the power transformer component for OneSix; it supplies only its key and inherits
 * everything else.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMPowerTransformerOneSix : PPMComponentOneSix, IPowerTransformerBase
  {
    /// <summary>
    /// The inherited Migrate matches NetPowerTransformer against the source bunch to choose where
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
