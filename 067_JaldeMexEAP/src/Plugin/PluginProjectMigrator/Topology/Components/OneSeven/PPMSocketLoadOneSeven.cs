/*
 * Migrates the socket load component for OneSeven; only its key is defined here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMSocketLoadOneSeven : PPMComponentOneSeven, ISocketLoadBase
  {
    /// <summary>
    /// The enumerator member is NetSocket, and the inherited Migrate uses it to find the matching
    /// source component.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetSocket;
      }
    }
  }
}
