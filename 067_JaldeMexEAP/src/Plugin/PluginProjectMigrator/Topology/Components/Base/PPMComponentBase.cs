using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.Plugin.PluginProjectMigrator;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base
{
    /// <summary>
    /// One component of an old project's drawing: its block kind, the symbol's entity and its attribute block.
    /// </summary>
    public abstract class PPMComponentBase
    {
        public abstract NetBlockNameEnumerator Key { get; }

        public ObjectId? ComponentId { get; set; }

        public ObjectId? AttributeId { get; set; }

        /// <summary>
        /// Copies the matching source component into this one; a version that is only read from copies nothing.
        /// </summary>
        public virtual void Migrate(PPMMigrateParams param)
        {
        }
    }
}
