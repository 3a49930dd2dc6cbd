/*
 * Migrates a busbar into the current-version drawing. The inherited Migrate copies attributes and
 * positions first. It then copies the BusbarDistance and Visibility1 dynamic properties from a
 * source busbar. Last, it writes an LVBOARDNAME attribute derived from the destination block's
 * NAME.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    /// <summary>
    /// Represents Busbar class
    /// </summary>
    public class PPMBusbarCurrent : PPMComponentCurrent, IBusbarBase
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
                return NetBlockNameEnumerator.NetBusbar;
            }
        }

        /// <summary>
        /// Migrates the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        public override void Migrate(PPMMigrateParams param)
        {
            base.Migrate(param);

            //update the BusbarDistance , Visibility each parameter in DynamicBlockReferenceProperty (i.e from previous version)
            PPMComponentBase busbar = param.SourceBunch.Components.Find(x => x.Key == this.Key);
            // The source busbar is the first component in SourceBunch whose Key matches this one,
            // not the one found by SourceSldCompObjectId; if the bunch has no busbar, busbar is
            // null and the next line throws.
            object busbarDistanceValue = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, busbar.ComponentId.Value, "BusbarDistance");
            object visibilityValue = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, busbar.ComponentId.Value, "Visibility1");
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "BusbarDistance", busbarDistanceValue);
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", visibilityValue);

            //update LVBOARDNAME for busbar block 

            string lvboardname="UC 2";
            string busbarName = Utils.Instance.Dwg.GetAttribute(param.DestSldComp.AttributeId.Value, "NAME", param.DestDatabase);
            string[] busbarTokenList =busbarName.Split(new char[] { ' ' });
            // Worked example: for NAME "Busbar 2" the split gives two tokens, "2" parses to 2 and
            // LVBOARDNAME becomes "UC 3". A name with one or three tokens, or with a non-numeric
            // second token, keeps the default "UC 2".
            if (busbarTokenList != null && busbarTokenList.Count()==2)
            {
                int n = 0;
                if(int.TryParse(busbarTokenList[1], out n))
                lvboardname = string.Format("{0} {1}", "UC", n+1);
            
            }
            Utils.Instance.Dwg.UpdateAttribute(param.DestDatabase, param.DestSldComp.AttributeId.Value, "LVBOARDNAME", lvboardname);
            
        }
    }
}
