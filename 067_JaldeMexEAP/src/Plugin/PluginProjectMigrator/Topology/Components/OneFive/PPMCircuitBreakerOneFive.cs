/*
 * Declares the one-five migration component for the NetCircuitBreaker block name. It adds no
 * members beyond Key, so PPMComponentOneFive supplies the rest.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public class PPMCircuitBreakerOneFive : PPMComponentOneFive, ICircuitBreakerBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetCircuitBreaker; }
        }
    }
}
