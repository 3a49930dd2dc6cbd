/*
 * Migrates the circuit breaker for OneSeven through the inherited steps, with no extra property
 * handling.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
  public class PPMCircuitBreakerOneSeven : PPMComponentOneSeven, ICircuitBreakerBase
  {
    /// <summary>
    /// The inherited Migrate matches NetCircuitBreaker against the source bunch and copies that
    /// component's attributes and insertion point.
    /// </summary>
    public override NetBlockNameEnumerator Key
    {
      get
      {
        return NetBlockNameEnumerator.NetCircuitBreaker;
      }
    }
  }
}
