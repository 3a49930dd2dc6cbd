using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    /// <summary>
    /// Represents BTS class
    /// </summary>
    public class PPMBtsCurrent : PPMComponentCurrent, IBtsBase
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
                // Factory key for the BTS block; it must match the block name parsed during
                // migration.
                return NetBlockNameEnumerator.NetBts;
            }
        }
    }
}
