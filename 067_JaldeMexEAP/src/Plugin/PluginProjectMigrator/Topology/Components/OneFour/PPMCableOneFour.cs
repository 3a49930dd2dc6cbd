/*
 * Migrates a one-four cable. It runs the shared base migration, which copies attributes and moves
 * the block to the source insertion point. It then copies the Visibility1 dynamic property from
 * the source cable block to the destination component block.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using Point = System.Windows.Point;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMCableOneFour : PPMComponentOneFour, ICableBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.NetCable; }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            //Migration common properties
            base.Migrate(param);

            //Migration properties à part
            //ppmCable
            PPMComponentBase ppmCable = param.SourceBunch.Components.Find(x => x.Key == this.Key);

            // The base call has already thrown if the source bunch has no cable, so ppmCable
            // refers to the component that the base step used.
            object oVisibility = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmCable.ComponentId.Value, "Visibility1");
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", oVisibility);                      
        }
    }
}
