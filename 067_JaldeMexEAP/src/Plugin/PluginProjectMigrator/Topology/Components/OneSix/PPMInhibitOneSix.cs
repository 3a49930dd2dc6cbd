/*
 * Migrates the inhibit component for OneSix through the inherited attribute and position copy.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMInhibitOneSix : PPMComponentOneSix, IInhibitBase
  {
    /// <summary>
    /// The inherited Migrate matches NetInhibit against the source bunch to find the component to
    /// copy from.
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
