/*
 * Migrates a ZConnector to one-seven in three steps. First it runs the base migration. Next it
 * reads eight dynamic properties from the source component block and writes each one to the
 * destination component block under the same name. Last it writes an LVBOARDNAME attribute based
 * on the destination NAME attribute. The local ppmSynchronousGenerator holds whatever component
 * the source bunch has under this class's ZConnector key.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using System.Linq;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
    public class PPMZConnectorOneSeven : PPMComponentOneSeven, IZConnectorBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.ZConnector; }
        }

        /// <summary>
        /// Find returns null when the source bunch has no ZConnector. In that case, reading
        /// ComponentId below throws a NullReferenceException.
        /// </summary>
        public override void Migrate(PPMMigrateParams param)
        {
            //Migration common properties
            base.Migrate(param);

            //Migration properties à part
            //ppmSynchronousGenerator
            PPMComponentBase ppmSynchronousGenerator = param.SourceBunch.Components.Find(x => x.Key == this.Key);

            //------------------
            object oBus1VerDist = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmSynchronousGenerator.ComponentId.Value, "VerDist1");
            // All eight values are read before any write. The order of the writes therefore cannot
            // change what is read.
            object oBus1Visibility = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmSynchronousGenerator.ComponentId.Value, "Visibility1");
            object oHorLookUp = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmSynchronousGenerator.ComponentId.Value, "HorLookUp");
            object oVerticalUp = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmSynchronousGenerator.ComponentId.Value, "VerticalUp");
            object oBusbarHorDist = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmSynchronousGenerator.ComponentId.Value, "HorDist1");
            object oTotHorDist = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmSynchronousGenerator.ComponentId.Value, "TotHorDist");
            object oTotVerDist = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmSynchronousGenerator.ComponentId.Value, "TotVerDist");
            object oBus2VerDist = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmSynchronousGenerator.ComponentId.Value, "VerDist2");

            // Each value goes back under the name it was read from. For example, oBusbarHorDist
            // carries HorDist1, and oBus2VerDist carries VerDist2.
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "VerDist1", oBus1VerDist);
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", oBus1Visibility);
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "HorLookUp", oHorLookUp);
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "VerticalUp", oVerticalUp);
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "HorDist1", oBusbarHorDist);
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "TotHorDist", oTotHorDist);
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "TotVerDist", oTotVerDist);
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "VerDist2", oBus2VerDist);

            //-----------------
            string loadName = "UC 2";
            // NAME is read from the destination after the base migration has run, not from the
            // source component.
            string oldBoardName = Utils.Instance.Dwg.GetAttribute(param.DestSldComp.AttributeId.Value, "NAME", param.DestDatabase);
            char delimiter = ' ';
            string[] parts = oldBoardName.Split(delimiter);
            // Count() on the array gives the same result as Length. For example, "UC 7" splits
            // into two parts and becomes "UC 8".
            if (parts != null && parts.Count() == 2)
            {
                int number;
                if (int.TryParse(parts[1], out number))
                {
                    loadName = string.Format("{0} {1}", "UC", number + 1);
                }
            }

            // The default "UC 2" is written when NAME is "UC", has extra spaces, or ends in a
            // non-integer such as "UC x".
            Utils.Instance.Dwg.UpdateAttribute(param.DestDatabase, param.DestSldComp.AttributeId.Value, "LVBOARDNAME", loadName);            
        }
    }
}
