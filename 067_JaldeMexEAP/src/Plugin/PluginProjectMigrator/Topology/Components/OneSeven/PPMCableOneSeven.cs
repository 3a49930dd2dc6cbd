/*
 * Migrates the cable component for OneSeven; the shared base class does the migration itself.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMCableOneSeven : PPMComponentOneSeven, ICableBase
  {
    /// <summary>
    /// The inherited Migrate matches this NetCable key against the source bunch's components and
    /// copies from the first match.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetCable;
      }
    }
  }
}
