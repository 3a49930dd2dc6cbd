/*
 * Shared migration logic for OneSeven components, where each subclass only supplies Key. Migrate
 * uses that key to find the corresponding component in the source bunch. It copies that
 * component's attribute values onto the destination component, then moves the destination block
 * reference to the source block's position. GetInsPoint and SetInsPoint each open their own
 * transaction on the database they are given, so the read from the source drawing and the write to
 * the destination drawing stay separate.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.SingleLineDiagram;
using System;
using System.Collections.Generic;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSeven
{
    public abstract class PPMComponentOneSeven : PPMComponentBase, IGfKeyProvider<NetBlockNameEnumerator>, IGenericFactoryProvider<NetBlockNameEnumerator, PPMComponentOneSeven>
    {
        public abstract override NetBlockNameEnumerator Key { get; }
        public IGenericFactory<NetBlockNameEnumerator, PPMComponentOneSeven> Enclosure { get; set; }

        /// <summary>
        /// Returns the block reference's Position read in a read-only transaction; if the id is not
        /// a BlockReference, the default point (0,0,0) comes back.
        /// </summary>
        protected Point3d GetInsPoint(Database db, ObjectId id)
        {
            Point3d insPt = new Point3d();
            using (Transaction tran = db.TransactionManager.StartTransaction())
            {
                DBObject obj = tran.GetObject(id, OpenMode.ForRead);
                if (obj is BlockReference)
                {
                    BlockReference br = obj as BlockReference;

                    insPt = new Point3d(br.Position.X, br.Position.Y, br.Position.Z);
                }
            }
            return insPt;
        }

        /// <summary>
        /// Moves the block by the difference between insPt and its current Position; for example, a
        /// block at (10,5,0) with insPt (12,8,0) is displaced by (2,3,0).
        /// </summary>
        protected void SetInsPoint(Database db, ObjectId id, Point3d insPt)
        {
            using (Transaction tran = db.TransactionManager.StartTransaction())
            {
                DBObject obj = tran.GetObject(id, OpenMode.ForWrite);
                if (obj is BlockReference)
                {
                    BlockReference br = obj as BlockReference;
                    Matrix3d mat = Matrix3d.Displacement(insPt - br.Position);
                    br.TransformBy(mat);
                }
                // Commit is what keeps the move, and it also runs when the object is not a block
                // reference, in which case nothing has changed.
                tran.Commit();
            }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            // Find returns the first component with this key, so any later duplicates in the
            // source bunch are ignored.
            PPMComponentBase compSource = param.SourceBunch.Components.Find(x => x.Key == Key);

            // A missing source component stops the migration with a message naming the key and the
            // source version.
            if (compSource == null)
            {
                string mess = string.Format("{0} component not found in the version {1}", Key, param.SourceTopology.SourceVersion);
                throw new Exception(mess);
            }

            // Attribute values are copied first, before the block is moved.
            Dictionary<string, string> dicAttributes = Utils.Instance.Dwg.GetAttributes(param.SourceDatabase, compSource.AttributeId.Value);

            Utils.Instance.Dwg.UpdateAttributes(param.DestSldComp.AttributeId.Value, dicAttributes, param.DestDatabase, false);

            // The position is read from the same AttributeId object, so the destination moves only
            // when that id refers to a BlockReference.
            Point3d pt = GetInsPoint(param.SourceDatabase, compSource.AttributeId.Value);
      SetInsPoint(param.DestDatabase, param.DestSldComp.AttributeId.Value, pt);
        }
    }
}
