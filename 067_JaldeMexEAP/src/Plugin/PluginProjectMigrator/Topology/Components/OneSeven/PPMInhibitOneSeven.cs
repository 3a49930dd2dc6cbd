/*
 * Migrates the inhibit component for OneSeven through the inherited attribute and position copy.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMInhibitOneSeven : PPMComponentOneSeven, IInhibitBase
  {
    /// <summary>
    /// The inherited Migrate uses NetInhibit to select the first matching component in the source
    /// bunch.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetInhibit;
      }
    }
  }
}
