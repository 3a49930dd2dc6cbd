/*
 * Migrates a Z connector block in the current format. After the base migration, it reads eight
 * dynamic properties from the first ZConnector component in the source bunch. It then writes them
 * to the destination block, and the visibility state and horizontal distance decide which ones are
 * written. Finally it sets the destination's Name attribute to the handle of its attribute block.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.NetUI.ComponentBase;
using System;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    public class PPMZConnectorCurrent : PPMComponentCurrent, IZConnectorBase
    {
        /// <summary>
        /// These are visibility state names. Migrate compares only singleVerticalLine, threeLine
        /// and fourLine with the source Visibility1, ignoring case under the current culture.
        /// </summary>
        private static readonly string singleLine = "SingleLine";
        private static readonly string singleVerticalLine = "SingleVerticalLine";
        private static readonly string twoLine = "TwoLine";
        private static readonly string threeLine = "ThreeLine";
        private static readonly string fourLine = "FourLine";
        /// <summary>
        /// These radian constants are approximately 3π/2 and π/2; no code shown here reads them.
        /// </summary>
        private static double RAD_270 = 4.71239;
        private static double RAD_90 = 1.5708;

        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.ZConnector;
            }
        }

        /// <summary>
        /// All source values are read before any destination write. The source component's
        /// ComponentId must have a value, and Visibility1 must not be null, because ToString is
        /// called on it below.
        /// </summary>
        public override void Migrate(PPMMigrateParams param)
        {
            base.Migrate(param);

            PPMComponentBase ppmComponent = param.SourceBunch.Components.Find(x => x.Key == this.Key);

            // vertical distance
            var paramA011 = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "VerDist1");
            //(#VISIBILITY) 
            var paramVISIBILITY = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "Visibility1");
            //(" #HORLOOKUP" )
            var paramHORLOOKUP = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "HorLookUp");
            //(" #VERTICALUP" )
            var paramVERTICALUP = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "VerticalUp");
            // (" #HORDIST" )
            var paramHORDIST = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "HorDist1");
            // (" #TOTHORDIST" )
            var paramTOTHORDIST = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "TotHorDist");
            // (" #TOTVERDIST" )
            var paramTOTVERDIST = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "TotVerDist");
            // (Vertical Distance)
            var vertDistDown = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, ppmComponent.ComponentId.Value, "VerDist2");
            
                       // VerDist1, Visibility1 and HorLookUp are copied unconditionally, whatever
                       // state the connector is in.
                       Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "VerDist1", paramA011);
                      
                Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", paramVISIBILITY);
                Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "HorLookUp", paramHORLOOKUP);
            // VerticalUp is copied only when the state is "SingleVerticalLine", matched regardless
            // of case.
            if (paramVISIBILITY.ToString().Equals(singleVerticalLine, StringComparison.CurrentCultureIgnoreCase))
            { 
                Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "VerticalUp", paramVERTICALUP);
            }

            if (Math.Round(Convert.ToDouble(paramHORDIST), 1) > 0.0)
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "HorDist1", paramHORDIST);
                Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "TotHorDist", paramTOTHORDIST);
            }
            // TotVerDist is copied whatever the visibility state or horizontal distance.
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "TotVerDist", paramTOTVERDIST);
            // The lower vertical distance VerDist2 is copied only for the "ThreeLine" and
            // "FourLine" states.
            if (paramVISIBILITY.ToString().Equals(fourLine, StringComparison.CurrentCultureIgnoreCase) || paramVISIBILITY.ToString().Equals(threeLine, StringComparison.CurrentCultureIgnoreCase))
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "VerDist2", vertDistDown);
            }
            // The Name attribute receives the string form of the attribute block's own handle, so
            // each migrated connector gets a name taken from its destination object.
            Utils.Instance.Dwg.UpdateAttribute(param.DestDatabase, param.DestSldComp.AttributeId.Value,
                  "Name", param.DestSldComp.AttributeId.Value.Handle.ToString());    
        }
    }
}
