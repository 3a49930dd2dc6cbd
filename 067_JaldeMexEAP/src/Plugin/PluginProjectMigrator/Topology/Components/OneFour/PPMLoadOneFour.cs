/*
 * Migrates a one-four load. It runs the shared base step, which copies attributes and the
 * insertion point and throws when no load exists in the source bunch. It then copies the
 * Visibility1 dynamic property between the component blocks.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMLoadOneFour:PPMComponentOneFour, ILoadBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetLoad; }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            //Migration common properties
            base.Migrate(param);

            //Migration properties à part
            //ppmLoad
            PPMComponentBase ppmLoad = param.SourceBunch.Components.Find(x => x.Key == this.Key);

            //Visibility
            object oVisibility = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmLoad.ComponentId.Value, "Visibility1");
            // Visibility1 is read from the source ComponentId and written to the destination
            // ComponentId, not to the attribute objects that the base step used.
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", oVisibility); 
        }
    }
}
