/*
 * Migrates a power transformer block in the current format. It runs the base migration first, then
 * copies the Visibility1 dynamic property from the matching source block onto the destination
 * block.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.NetUI.ComponentBase;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    public class PPMPowerTransformerCurrent : PPMComponentCurrent, IPowerTransformerBase
	{
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetPowerTransformer;
            }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            base.Migrate(param);

            // Find returns the first source component whose Key is NetPowerTransformer. The bunch
            // must hold one, and its ComponentId must have a value, before the property can be
            // read.
            PPMComponentBase ppmComponent = param.SourceBunch.Components.Find(x => x.Key == this.Key);

            // Visibility
            var vis = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "Visibility1");
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value,
                            "Visibility1", vis);
        }
    }
}
