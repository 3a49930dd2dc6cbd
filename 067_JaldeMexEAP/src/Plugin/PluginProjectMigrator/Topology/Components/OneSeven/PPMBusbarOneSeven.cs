/*
 * Migrates the busbar component for OneSeven, with the behaviour inherited and only the key
 * supplied here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMBusbarOneSeven : PPMComponentOneSeven, IBusbarBase
  {
    /// <summary>
    /// The inherited Migrate uses NetBusbar to look up the source component whose attributes and
    /// position get copied.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetBusbar;
      }
    }
  }
}
