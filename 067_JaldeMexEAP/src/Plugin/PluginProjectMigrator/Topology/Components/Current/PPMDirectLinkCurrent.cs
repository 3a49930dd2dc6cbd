using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    /// <summary>
    /// Represents DirectLink class
    /// </summary>
    public class PPMDirectLinkCurrent : PPMComponentCurrent, IDirectLinkBase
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
                // Factory key for the direct link block.
                return NetBlockNameEnumerator.NetDirectLink;
            }
        }
    }
}
