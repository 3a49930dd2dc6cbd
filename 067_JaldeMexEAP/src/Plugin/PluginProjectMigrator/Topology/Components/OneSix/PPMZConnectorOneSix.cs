/*
 * Migrates the Z connector component for OneSix through the inherited attribute and position copy.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMZConnectorOneSix : PPMComponentOneSix, IZConnectorBase
  {
    /// <summary>
    /// Unlike the other keys, this member has no Net prefix; the inherited Migrate uses it for the
    /// source lookup.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.ZConnector;
      }
    }
  }
}
