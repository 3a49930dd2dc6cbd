/*
 * Migrates the direct link component for OneSix; only the key is defined here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMDirectLinkOneSix : PPMComponentOneSix, IDirectLinkBase
  {
    /// <summary>
    /// The inherited Migrate uses NetDirectLink to find the matching source component and copy its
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
