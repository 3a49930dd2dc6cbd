/*
 * Migrates the switch component for OneSix; only the key is supplied here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMSwitchOneSix : PPMComponentOneSix, ISwitchBase
  {
    /// <summary>
    /// The inherited Migrate matches NetSwitch against the source bunch and copies that component's
    /// attributes and position.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetSwitch;
      }
    }
  }
}
