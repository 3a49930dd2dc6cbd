/*
 * Migrates the lighting load component for OneSix; only its key is supplied here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMLightingLoadOneSix : PPMComponentOneSix, ILightingLoadBase
  {
    /// <summary>
    /// The enumerator member is NetLighting, and the inherited Migrate uses it to look up the
    /// matching source component.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetLighting;
      }
    }
  }
}
