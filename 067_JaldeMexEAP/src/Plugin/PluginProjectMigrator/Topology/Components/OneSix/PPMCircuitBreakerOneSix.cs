/*
 * Migrates the OneSix circuit breaker. After the inherited attribute and position copy, it carries
 * the Visibility1 dynamic property across and forces the Type attribute to Industrial.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;
using System;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
    public class PPMCircuitBreakerOneSix : PPMComponentOneSix, ICircuitBreakerBase
    {
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetCircuitBreaker;
            }
        }

        /// <summary>
        /// base.Migrate must run first, because it throws when the source component is missing and
        /// it copies the attributes that the later line overrides.
        /// </summary>
        public override void Migrate(PPMMigrateParams param)
        {
            base.Migrate(param);

            // Repeats the lookup from base.Migrate; because base already threw when there was no
            // match, compSource is not null here.
            PPMComponentBase compSource = param.SourceBunch.Components.Find(x => x.Key == Key);

            // The dynamic property is read from ComponentId, whereas the attributes come from
            // AttributeId.
            object value = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, compSource.ComponentId.Value, "Visibility1");
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", value);
            // This runs after the attribute copy, so it overwrites any Type value that came from
            // the source.
            Utils.Instance.Dwg.UpdateAttribute(param.DestDatabase, param.DestSldComp.AttributeId.Value, "Type", "Industrial");

        }
    }
}
