/*
 * Migrates the direct link component for OneSeven by supplying only its key to the inherited
 * migration.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMDirectLinkOneSeven : PPMComponentOneSeven, IDirectLinkBase
  {
    /// <summary>
    /// The inherited Migrate uses NetDirectLink to find the source component and copy its
    /// attributes and position.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetDirectLink;
      }
    }
  }
}
