using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    /// <summary>
    /// Represents Capacitor class
    /// </summary>
    public class PPMCapacitorCurrent : PPMComponentCurrent, ICapacitorBase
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
                // Factory key for the capacitor block.
                return NetBlockNameEnumerator.NetCapacitor;
            }
        }
    }
}
