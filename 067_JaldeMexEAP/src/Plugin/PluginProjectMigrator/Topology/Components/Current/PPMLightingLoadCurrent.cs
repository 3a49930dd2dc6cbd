using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    /// <summary>
    /// Represents LightingLoad class
    /// </summary>
    public class PPMLightingLoadCurrent : PPMComponentCurrent, ILightingLoadBase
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
                // Factory key for the lighting load block, named NetLighting in the enum.
                return NetBlockNameEnumerator.NetLighting;
            }
        }
    }
}
