/*
 * Migrates the LV network feeder component for OneSeven; only the lookup key is defined here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMLvNetworkFeederOneSeven : PPMComponentOneSeven, ILvNetworkFeederBase
  {
    /// <summary>
    /// The inherited Migrate matches NetLvNetworkFeeder against the source bunch and throws if that
    /// component is missing.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetLvNetworkFeeder;
      }
    }
  }
}
