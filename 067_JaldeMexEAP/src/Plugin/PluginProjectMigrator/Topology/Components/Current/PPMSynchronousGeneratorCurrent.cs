/*
 * Migrates a synchronous generator block in the current format, following the same steps as the
 * source block. After the base migration, it copies Visibility1 from the first
 * NetSynchronousGenerator source component. When the state is "WithoutSource", it sets the
 * destination attribute block to "NOATTRIBUTE" and copies the Distance and Lookup1 properties.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.NetUI.ComponentBase;
using System;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    public class PPMSynchronousGeneratorCurrent : PPMComponentCurrent, ISynchronousGeneratorBase
	{
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetSynchronousGenerator;
            }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            base.Migrate(param);

            // The lookup uses this class's Key, NetSynchronousGenerator, and takes the first
            // match. That component's ComponentId must have a value.
            PPMComponentBase ppmComponent = param.SourceBunch.Components.Find(x => x.Key == this.Key);

            // Visibility, we need to copy that property because it defines which source is activated
            var vis = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "Visibility1");

            // A null Visibility1 skips every write, including the Distance and Lookup1 copies.
            if (vis != null)
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value,
                            "Visibility1", vis);

                // This is a case-sensitive comparison, so only the exact "WithoutSource" value
                // leads into the branch.
                if (String.Compare(vis.ToString(), "WithoutSource") == 0)
                {
                    // This call writes to the attribute block through AttributeId, not to the
                    // component block, hiding it with "NOATTRIBUTE".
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
