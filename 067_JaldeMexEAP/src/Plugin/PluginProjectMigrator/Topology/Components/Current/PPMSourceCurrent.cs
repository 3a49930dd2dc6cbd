/*
 * Migrates a source block in the current format. It runs the base migration, then carries the
 * Visibility1 state from the first NetSource component in the source bunch to the destination
 * block. When that state is "WithoutSource", it also hides the destination attribute block and
 * copies the Distance and Lookup1 dynamic properties.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.NetUI.ComponentBase;
using System;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    public class PPMSourceCurrent : PPMComponentCurrent, ISourceBase
	{
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetSource;
            }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            base.Migrate(param);

            // Takes the first source component keyed NetSource. Its ComponentId must have a value,
            // because every read below targets it.
            PPMComponentBase ppmComponent = param.SourceBunch.Components.Find(x => x.Key == this.Key);

            // Visibility, we need to copy that property because it defines which source is activated
            var vis = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "Visibility1");

            // If Visibility1 cannot be read, nothing is written, so the destination keeps whatever
            // state the base migration left.
            if (vis != null)
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value,
                            "Visibility1", vis);

                // String.Compare here is case-sensitive, so only the exact text "WithoutSource"
                // triggers the extra copying. Any other visibility, for example a different
                // casing, only gets Visibility1 copied.
                if (String.Compare(vis.ToString(), "WithoutSource") == 0)
                {
                    // This write targets the attribute block (AttributeId), not the component
                    // block, and switches it to the "NOATTRIBUTE" visibility.
                    Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.AttributeId.Value,
                            "Visibility1", "NOATTRIBUTE");

                    var dist = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "Distance");

                    Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value,
                                    "Distance", dist);

                    var lookup = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "Lookup1");
                    Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value,
                                    "Lookup1", lookup);
                }
            }
        }
    }
}
