/*
 * Migrates a one-four circuit breaker. It first runs the shared base migration, then copies
 * Visibility1 from the source block. Finally it sets the destination Type attribute to a fixed
 * value.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMCircuitBreakerOneFour : PPMComponentOneFour, ICircuitBreakerBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetCircuitBreaker; }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            //Migration common properties
            base.Migrate(param);

            //Migration properties à part
            //ppmCircuitBreaker
            PPMComponentBase ppmCircuitBreaker = param.SourceBunch.Components.Find(x => x.Key == this.Key);

            //Visibility
            object oVisibility = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmCircuitBreaker.ComponentId.Value, "Visibility1");
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", oVisibility);

            // This runs after the base attribute copy, so "Industrial" replaces whatever Type
            // value came from the source.
            Utils.Instance.Dwg.UpdateAttribute(param.DestDatabase, param.DestSldComp.AttributeId.Value, "Type", "Industrial");
        }
    }
}
