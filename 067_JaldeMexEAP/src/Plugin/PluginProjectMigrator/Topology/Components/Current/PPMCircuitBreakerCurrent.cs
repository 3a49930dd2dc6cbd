using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    /// <summary>
    /// Represents Circuit Breaker class
    /// </summary>
    public class PPMCircuitBreakerCurrent : PPMComponentCurrent, ICircuitBreakerBase
    {
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public override NetBlockNameEnumerator Key
        {
            get
            {
                // Factory key for the circuit breaker block; the bunches find it through
                // ICircuitBreakerBase.
                return NetBlockNameEnumerator.NetCircuitBreaker;
            }
        }

        /// <summary>
        /// Migrates the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        public override void Migrate(PPMMigrateParams param)
        {
            base.Migrate(param);
           
            //update the Visibility each parameter in DynamicBlockReferenceProperty (i.e from previous version)
            PPMComponentBase circuitBreaker = param.SourceBunch.Components.Find(x => x.ComponentId == param.SourceSldCompObjectId);

            // Visibility is taken from the source circuit breaker paired with this one.
            object visibilityValue = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, circuitBreaker.ComponentId.Value, "Visibility1");
          
            // Written after base.Migrate, so this value replaces whatever the attribute copy set.
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", visibilityValue);

            // update the attribute "Type" to "Industrial"
            Utils.Instance.Dwg.UpdateAttribute(param.DestDatabase, param.DestSldComp.AttributeId.Value,"Type", "Industrial");



        }
    }
}
