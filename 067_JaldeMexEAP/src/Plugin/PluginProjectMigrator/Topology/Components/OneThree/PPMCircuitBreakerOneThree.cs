/*
 * Identifies the circuit breaker block for the OneThree component family. Key returns
 * NetCircuitBreaker, and nothing else is overridden here.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneThree
{
    public class PPMCircuitBreakerOneThree : PPMComponentOneThree, ICircuitBreakerBase
    {
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetCircuitBreaker;
            }
        }
    }
}
