/*
 * Holds the migration step that every one-four component shares. It finds the source component
 * with the same Key in the source bunch and copies all of its attribute values onto the
 * destination component. It then moves the destination block reference to the source block's
 * insertion point. Subclasses supply Key and, when they override Migrate, call this base first.
 * After that call, their own lookup of the same key is certain to succeed. Each position read and
 * each position write opens its own transaction on the database it is given.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public abstract class PPMComponentOneFour : PPMComponentBase, IGfKeyProvider<NetBlockNameEnumerator>, IGenericFactoryProvider<NetBlockNameEnumerator, PPMComponentOneFour>
    {
        public abstract override NetBlockNameEnumerator Key { get; }

        /// <summary>
        /// Holds the factory this component belongs to. Nothing in this class reads or sets it.
        /// </summary>
        public IGenericFactory<NetBlockNameEnumerator, PPMComponentOneFour> Enclosure { get;set;}

        /// <summary>
        /// This function gets the insertion point of the component
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        protected Point3d GetInsPoint(Database db, ObjectId id)
        {
            // Stays at the origin (0,0,0) when the object is not a BlockReference, so a non-block
            // id moves the destination to the origin.
            Point3d insPt = new Point3d();
            // The read-only transaction is never committed. Disposing it ends the transaction
            // without writing anything.
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                DBObject obj = trans.GetObject(id, OpenMode.ForRead);
                if (obj is BlockReference)
                {
                    BlockReference blkRef = obj as BlockReference;
                    insPt = new Point3d(blkRef.Position.X, blkRef.Position.Y, blkRef.Position.Z);
                }
            }

            return insPt;
        }

        /// <summary>
        /// This function sets the insertion point for the component
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="insPt"></param>
        protected void SetInsPoint(Database db, ObjectId id, Point3d insPt)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                DBObject obj = trans.GetObject(id, OpenMode.ForWrite);
                if (obj is BlockReference)
                {
                    BlockReference blkref = obj as BlockReference;
                    // The block is moved by a displacement, not by setting its position. For
                    // example, moving from (10,5,0) to (30,5,0) applies a displacement of
                    // (20,0,0).
                    Matrix3d transformMat = Matrix3d.Displacement(insPt - blkref.Position);
                    blkref.TransformBy(transformMat);
                }
                // The commit also runs when the object is not a block reference. In that case it
                // commits no changes.
                trans.Commit();
            }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            PPMComponentBase ppmComponent = param.SourceBunch.Components.Find(x => x.Key == this.Key);
            // A missing source component stops the migration. The error message names the key and
            // the source topology version.
            if (ppmComponent == null)
            {
                throw new Exception(string.Format("{0} component not found in the version {1}", this.Key, param.SourceTopology.SourceVersion));
            }

            Dictionary<string, string> dicAttribute = Utils.Instance.Dwg.GetAttributes(param.SourceDatabase, ppmComponent.AttributeId.Value);
            // The attribute values are copied from the source component's attribute object onto
            // the destination's attribute object.
            Utils.Instance.Dwg.UpdateAttributes(param.DestSldComp.AttributeId.Value, dicAttribute, param.DestDatabase, false);

            // Both the read and the write use AttributeId, not ComponentId. The block moved is
            // therefore the one AttributeId identifies in each database.
            Point3d ptInsPt = this.GetInsPoint(param.SourceDatabase, ppmComponent.AttributeId.Value);
            this.SetInsPoint(param.DestDatabase, param.DestSldComp.AttributeId.Value, ptInsPt);
        }
    }
}
