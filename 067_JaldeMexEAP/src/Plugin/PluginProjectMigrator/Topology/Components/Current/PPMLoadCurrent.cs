using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    /// <summary>
    /// Represents Load class
    /// </summary>
    public class PPMLoadCurrent : PPMComponentCurrent, ILoadBase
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
                // Factory key for the load block.
                return NetBlockNameEnumerator.NetLoad;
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
            PPMComponentBase load = param.SourceBunch.Components.Find(x => x.ComponentId == param.SourceSldCompObjectId);
            // Visibility is taken from the source load paired with this one, the one base.Migrate
            // found by SourceSldCompObjectId.
            object visibilityValue = Utils.Instance.Dwg.GetDynamicProperty(param.SourceDatabase, load.ComponentId.Value, "Visibility1");
            Utils.Instance.Dwg.UpdateDynamicProperty(param.DestDatabase, param.DestSldComp.ComponentId.Value, "Visibility1", visibilityValue);
        }
    }
}
