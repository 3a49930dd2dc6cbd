/*
 * Migrates a busbar into the destination drawing in three steps. First the base step copies its
 * attributes and insertion point. Next the BusbarDistance and Visibility1 dynamic properties are
 * copied from the source busbar block. Last, an LVBOARDNAME attribute is built from the NAME
 * attribute of the destination.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMBusbarOneFour:PPMComponentOneFour, IBusbarBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetBusbar; }
        }

        /// <summary>
        /// The base runs first and throws when the source bunch has no busbar. The Find below uses
        /// the same Key, so it finds that same component.
        /// </summary>
        public override void Migrate(PPMMigrateParams param)
        {
            //Migration common properties
            base.Migrate(param);

            //Migration properties à part
            //ppmBusbar
            PPMComponentBase ppmBusbar = param.SourceBunch.Components.Find(x => x.Key == this.Key);

            // Both values are read from the source database before either write. Each one passes
            // through untyped to the same-named property on the destination block.
            object oBusbarHorDist = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmBusbar.ComponentId.Value, "BusbarDistance");
            object oVisibility = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmBusbar.ComponentId.Value, "Visibility1");

            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "BusbarDistance", oBusbarHorDist);
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", oVisibility);

            //-----------------
            //存放 负荷柜名称
            string loadName = "UC 2";
            
            // NAME is read from the destination after the base step has already copied the source
            // attributes onto it.
            string oldBoardName = Utils.Instance.Dwg.GetAttribute(param.DestSldComp.AttributeId.Value, "NAME",
                param.DestDatabase);

            //获取其中数字，加1
            char delimiter = ' ';
            // Splitting on a single space gives the following. "UC 3" becomes ["UC","3"]. "UC3"
            // becomes one part. "UC  3", with two spaces, becomes three parts.
            string[] parts = oldBoardName.Split(delimiter);
            if (parts != null && parts.Length == 2)
            {
                int number;
                if (int.TryParse(parts[1], out number))
                {
                    // The first token is not checked and the prefix is always "UC". For example,
                    // "LV 5" becomes "UC 6" and "UC 3" becomes "UC 4".
                    loadName = string.Format("{0} {1}", "UC", number + 1);
                }
            }

            // The default "UC 2" is written when NAME does not split into exactly two parts or its
            // second part is not an integer.
            Utils.Instance.Dwg.UpdateAttribute(param.DestDatabase, param.DestSldComp.AttributeId.Value, "LVBOARDNAME", loadName);
        }
    }
}
