/*
 * Migrates the Bts distribution component for OneSeven; it inherits all of its migration behaviour
 * and supplies only its key.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMBtsDistributionOneSeven : PPMComponentOneSeven, IBtsDistributionBase
  {
    /// <summary>
    /// This key is what the inherited Migrate compares against source components to find the
    /// matching NetBtsDistribution one.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetBtsDistribution;
      }
    }
  }
}
