/*
 * Migrates a one-four power transformer in two stages. First the shared base step copies
 * attributes and insertion point and fails if no transformer is present in the source. Then
 * Visibility1 is copied from the source transformer block to the destination block.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMPowerTransformerOneFour:PPMComponentOneFour, IPowerTransformerBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetPowerTransformer; }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            //Migration common properties
            base.Migrate(param);

            //Migration properties à part
            //ppmPowerTransformer
            PPMComponentBase ppmPowerTransformer = param.SourceBunch.Components.Find(x => x.Key == this.Key);

            //Visibility
            object oVisibility = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmPowerTransformer.ComponentId.Value, "Visibility1");
            // The value passes through untyped. Any conversion happens in UpdateDynamicProperty,
            // not here.
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", oVisibility);
        }
    }
}
