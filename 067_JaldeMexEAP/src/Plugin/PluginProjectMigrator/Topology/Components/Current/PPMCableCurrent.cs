using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    /// <summary>
    /// Represents Cable class
    /// </summary>
    public class PPMCableCurrent : PPMComponentCurrent, ICableBase
    {
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public override NetBlockNameEnumerator Key
        {
            // Factory key for the cable block.
            get
            {
                return NetBlockNameEnumerator.NetCable;
            }
        }

        /// <summary>
        /// Migrates the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        public override void Migrate(PPMMigrateParams param)
        {
            // The base call copies attributes and positions first.
            base.Migrate(param);

            //update the Visibility each parameter in DynamicBlockReferenceProperty (i.e from previous version)
            // Visibility is taken from the source cable paired with this one, the one base.Migrate
            // found by SourceSldCompObjectId.
            PPMComponentBase cable = param.SourceBunch.Components.Find(x => x.ComponentId == param.SourceSldCompObjectId);
            object visibilityValue = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, cable.ComponentId.Value, "Visibility1");
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", visibilityValue);
        }
    }
}
