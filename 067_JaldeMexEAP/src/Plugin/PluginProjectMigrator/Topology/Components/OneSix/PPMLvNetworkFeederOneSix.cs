/*
 * Migrates the LV network feeder component for OneSix; everything except the key is inherited.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
  public class PPMLvNetworkFeederOneSix : PPMComponentOneSix, ILvNetworkFeederBase
  {
    /// <summary>
    /// The inherited Migrate matches NetLvNetworkFeeder against the source bunch and copies from
    /// the first match.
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
