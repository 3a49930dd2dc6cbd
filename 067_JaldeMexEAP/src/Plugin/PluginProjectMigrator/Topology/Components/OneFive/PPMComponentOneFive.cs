/*
 * Migrates one single-line-diagram component between drawing databases. Subclasses supply only
 * Key. Migrate uses Key to find the matching source component, copies its block attributes onto
 * the destination component, then moves the destination block to the source block's insertion
 * point. Each point read or write runs in its own transaction, so the read finishes before the
 * write begins.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFive
{
    public abstract class PPMComponentOneFive : PPMComponentBase, IGfKeyProvider<NetBlockNameEnumerator>, IGenericFactoryProvider<NetBlockNameEnumerator, PPMComponentOneFive>
    {
        public abstract override NetBlockNameEnumerator Key { get; }

        public IGenericFactory<NetBlockNameEnumerator,PPMComponentOneFive> Enclosure { get; set; }
        
        protected Point3d GetInsPoint(Database db, ObjectId id)
        {
            // Stays at the origin (0,0,0) when the object is not a BlockReference. A caller then
            // gets the origin, not an error.
            var insPt = new Point3d();
            using (var trans = db.TransactionManager.StartTransaction())
            {
                var obj = trans.GetObject(id, OpenMode.ForRead);

                if (obj is BlockReference)
                {
                    var br = obj as BlockReference;
                    insPt = new Point3d(br.Position.X, br.Position.Y, br.Position.Z);
                }
            }
            return insPt;
        }

        protected void SetInsPoint(Database db, ObjectId id, Point3d insPt)
        {
            // Moves the block by the difference between the new point and its current position.
            // For example, a block at (10,5,0) with a target of (12,5,0) is displaced by (2,0,0).
            // Other entity types are left unchanged.
            using (var trans = db.TransactionManager.StartTransaction())
            {
                var obj = trans.GetObject(id, OpenMode.ForWrite);

                if (obj is BlockReference)
                {
                    var br = obj as BlockReference;

                    var rlt = Matrix3d.Displacement(insPt - br.Position);
                    br.TransformBy(rlt);
                }

                // Without Commit the transform would be discarded when the transaction is
                // disposed.
                trans.Commit();
            }
        }
        
        /// <summary>
        /// for migrate one simple sld component object
        /// </summary>
        /// <param name="param"></param>
        public override void Migrate(PPMMigrateParams param)
        {
            // If no source component has this subclass's Key, the migration stops with an
            // exception that names the source version.
            var srcComp = param.SourceBunch.Components.Find(x => x.Key == Key);
            if (srcComp == null)
            {
                var msg = string.Format("{0} component not found in the version {1}",
                    Key, param.SourceTopology.SourceVersion);
                throw new System.Exception(msg);
            }

            var srcAtts = Utils.Instance.Dwg.GetAttributes(param.SourceDatabase, srcComp.AttributeId.Value);
            Utils.Instance.Dwg.UpdateAttributes(param.DestSldComp.AttributeId.Value, srcAtts, param.DestDatabase,false);

            // This runs after the attributes are copied. If the source object is not a block
            // reference, the destination is moved to the origin.
            var insPt = GetInsPoint(param.SourceDatabase, srcComp.AttributeId.Value);
            SetInsPoint(param.DestDatabase, param.DestSldComp.AttributeId.Value, insPt);
        }
    }
}
