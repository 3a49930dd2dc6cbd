/*
 * Abstract base for current-version components, each subclass supplying only its Key. Migrate
 * pairs the destination component with the source component whose ComponentId equals
 * SourceSldCompObjectId. It copies that component's attributes across, then moves the destination
 * block and its attribute text to the source's insertion points. Subclasses call base.Migrate
 * first and then copy extra dynamic properties.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using System;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    /// <summary>
    /// Represents Current component class
    /// </summary>  
    public abstract class PPMComponentCurrent : PPMComponentBase, IGfKeyProvider<NetBlockNameEnumerator>, IGenericFactoryProvider<NetBlockNameEnumerator, PPMComponentCurrent>
    {
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public abstract override NetBlockNameEnumerator Key { get; }

        /// <summary>
        /// Gets the enclosure.
        /// </summary>
        /// <value>
        /// The enclosure.
        /// </value>
        public IGenericFactory<NetBlockNameEnumerator, PPMComponentCurrent> Enclosure { get; set; }
        
        /// <summary>
        /// Get Insertion point of a block reference.
        /// </summary>
        protected Point3d GetInsPoint(Database db, ObjectId id)
        {
           // Stays at the origin (0,0,0) when the id is not a BlockReference. The transaction is
           // only read from and never committed.
           Point3d pt= new Point3d();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBObject dbObj = tr.GetObject(id, OpenMode.ForRead, false);

                if (dbObj is BlockReference)
                {
                    BlockReference blockRef = dbObj as BlockReference;
                    pt = new Point3d(blockRef.Position.X, blockRef.Position.Y, blockRef.Position.Z);
                }
            }
            return pt;
        }

        /// <summary>
        /// Sets the Insertion point of a component.
        /// </summary>
        protected void SetInsPoint(Database db, ObjectId id, Point3d insPt)
        {          
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                DBObject obj = trans.GetObject(id, OpenMode.ForWrite);

                if (obj is BlockReference)
                {
                
                    BlockReference br = obj as BlockReference;
                    // The block is moved by the difference between the target and its current
                    // position, so its Position ends at insPt; for example, Position (10,5,0) and
                    // target (12,5,0) give a displacement of (2,0,0).
                    Matrix3d displacementMatrix = Matrix3d.Displacement(insPt - br.Position);
                    br.TransformBy(displacementMatrix);
                                    
                }
                // Without Commit the ForWrite change would be rolled back when the transaction is
                // disposed.
                trans.Commit();
            }
            
        }

        /// <summary>
        /// Migrates the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        public override void Migrate(PPMMigrateParams param)
        {
            // A missing source component is an error: migration stops with an exception naming the
            // key and the source version.
            PPMComponentBase sourceComp = param.SourceBunch.Components.Find(x => x.ComponentId == param.SourceSldCompObjectId);
            if (sourceComp == null)
            {
                string strException = string.Format("{0} component not found in the version {1}", this.Key, param.SourceTopology.SourceVersion);
                throw new Exception(strException);
            }

            System.Collections.Generic.Dictionary<string, string> attributeValues = Utils.Instance.Dwg.GetAttributes(param.SourceDatabase, sourceComp.AttributeId.Value);
            Utils.Instance.Dwg.UpdateAttributes(param.DestSldComp.AttributeId.Value, attributeValues, param.DestDatabase);

            // A source component keyed NONE keeps its destination block where it is; only its
            // attribute text is repositioned below.
            if (sourceComp.Key != NetBlockNameEnumerator.NONE)
            {
                Point3d insPt= GetInsPoint( param.SourceDatabase, sourceComp.ComponentId.Value);
                SetInsPoint(param.DestDatabase, param.DestSldComp.ComponentId.Value,insPt);
            }
          
            // The attribute id is positioned the same way; if it is not a BlockReference in the
            // source, GetInsPoint yields the origin.
            Point3d txtInsPt = GetInsPoint( param.SourceDatabase, sourceComp.AttributeId.Value);
            SetInsPoint(param.DestDatabase, param.DestSldComp.AttributeId.Value, txtInsPt);
        }
    }
}
