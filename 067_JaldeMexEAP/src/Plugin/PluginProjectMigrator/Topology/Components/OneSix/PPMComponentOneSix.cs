/*
 * Shared migration logic for OneSix components, where each subclass supplies Key. Migrate looks up
 * the source component with that key and copies all of its attribute values onto the destination
 * component. It then reads the source block's position and moves the destination block reference
 * there. Subclasses can override Migrate and call it first, then add their own steps.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.SingleLineDiagram;
using System;
using System.Collections.Generic;
using JaldeMex.EAP.SingleLineDiagram.FBIntegration;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneSix
{
    public abstract class PPMComponentOneSix : PPMComponentBase, IGfKeyProvider<NetBlockNameEnumerator>, IGenericFactoryProvider<NetBlockNameEnumerator, PPMComponentOneSix>
    {
        public abstract override NetBlockNameEnumerator Key { get; }
        public IGenericFactory<NetBlockNameEnumerator, PPMComponentOneSix> Enclosure { get; set; }

        /// <summary>
        /// Reads Position without committing; if the object is not a BlockReference, the method
        /// returns the default origin point.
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
        /// Translates the block rather than setting Position directly: the displacement is insPt
        /// minus the current Position, so (0,0,0) to (4,2,0) shifts it by (4,2,0).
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
                // The commit persists the translation; for a non-block object it commits an
                // unchanged transaction.
                tran.Commit();
            }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            // Only the first component whose key matches is used.
            PPMComponentBase compSource = param.SourceBunch.Components.Find(x => x.Key == Key);

            // Without a source component nothing can be copied, so the migration stops with the
            // key and source version in the message.
            if (compSource == null)
            {
                string mess = string.Format("{0} component not found in the version {1}", Key, param.SourceTopology.SourceVersion);
                throw new Exception(mess);
            }

            Dictionary<string, string> dicAttributes = Utils.Instance.Dwg.GetAttributes(param.SourceDatabase, compSource.AttributeId.Value);

            // The final false argument is passed through to UpdateAttributes unchanged.
            Utils.Instance.Dwg.UpdateAttributes(param.DestSldComp.AttributeId.Value, dicAttributes, param.DestDatabase, false);

            // The insertion point comes from the object at AttributeId, the same object the
            // attributes were read from.
            Point3d pt = GetInsPoint(param.SourceDatabase, compSource.AttributeId.Value);
            SetInsPoint(param.DestDatabase, param.DestSldComp.AttributeId.Value, pt);
        }
    }
}
