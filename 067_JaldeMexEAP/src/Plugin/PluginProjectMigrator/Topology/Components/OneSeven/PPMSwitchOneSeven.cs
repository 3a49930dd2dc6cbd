/*
 * Migrates the switch component for OneSeven, inheriting all of its migration behaviour.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMSwitchOneSeven : PPMComponentOneSeven, ISwitchBase
  {
    /// <summary>
    /// The inherited Migrate matches NetSwitch against the source bunch and copies from the first
    /// component it finds.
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
