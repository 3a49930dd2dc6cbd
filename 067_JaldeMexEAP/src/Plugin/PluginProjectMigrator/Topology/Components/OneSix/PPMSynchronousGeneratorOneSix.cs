/*
 * Migrates the synchronous generator component for OneSix; only the key is defined and all
 * migration steps are inherited.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMSynchronousGeneratorOneSix : PPMComponentOneSix, ISynchronousGeneratorBase
  {
    /// <summary>
    /// The inherited Migrate uses NetSynchronousGenerator to find the source component and throws
    /// if none matches.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetSynchronousGenerator;
      }
    }
  }
}
