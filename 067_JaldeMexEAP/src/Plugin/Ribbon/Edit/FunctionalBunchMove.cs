namespace JaldeMex.EAP.Plugin.Ribbon.Edit
{
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.SingleLineDiagram;

    /// <summary>
    /// Class to move functional bunch
    /// </summary>
    /// <example> 
    /// <code>
    /// FunctionalBunchMove fbMove = new FunctionalBunchMove(er);
    /// fbMove.MoveEntity(cDb, moveIds, basePointHorizontal, drop);
    ///  </code>
    /// </example>
    /// <remarks>
    /// <para>Typical user of this class</para>
    /// <para><see cref="JaldeMex.EAP.Plugin.Ribbon.Edit"/></para>
    /// </remarks>
    internal partial class FunctionalBunchMove
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionalBunchMove" /> class
        /// </summary>
        public FunctionalBunchMove(EditPanel er)
        {
            this.EditRibbon = er;
        }

        /// <summary>
        /// Gets or sets EditRibbon property
        /// </summary>
        internal EditPanel EditRibbon { get; private set; }

        /// <summary>
        /// Method used for moving functional bunch objects
        /// </summary>
        /// <param name="db">current database</param>
        /// <param name="fb">functional bunch</param>
        /// <param name="droppedPt">drople point</param>
        public void MoveBunchEntity(Database db, List<ObjectId> fb, Point3d droppedPt, bool source)
        {
            TerminalSynchronizer tSynch = new TerminalSynchronizer(db);
            List<Point3d> collectedTerminals = new List<Point3d>();

            List<ObjectId> moveIds = new List<ObjectId>();

            // One transaction per id; the collected ids are moved later in a separate transaction.
            foreach (ObjectId id in fb)
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Entity entity = Utils.Instance.Dwg.GetEntity(HostApplicationServices.WorkingDatabase, id, OpenMode.ForWrite);

                    Point3dCollection terminals = new Point3dCollection();
                    terminals.Clear();
                    this.GetTerminals(db, entity.ObjectId, ref terminals);

                    moveIds.Add(entity.ObjectId);

                    foreach (Point3d p in terminals)
                    {
                        // Two components that share a connection point give it only once, so the
                        // list holds distinct points.
                        if (!collectedTerminals.Contains(p))
                        {
                            collectedTerminals.Add(p);
                        }
                    }

                    // Every entity must have a label block; Value throws when none is found.
                    ObjectId attrId = tSynch.GetAttributeBlockId(entity.ObjectId).Value;
                    Entity attr = Utils.Instance.Dwg.GetEntity(HostApplicationServices.WorkingDatabase, attrId, OpenMode.ForWrite);
                    moveIds.Add(attr.ObjectId);
                    tr.Commit();
                }
            }

            // A source is moved by its lowest terminal, anything else by its highest. With
            // terminals at Y 10 and 40, a source uses 10 and a non-source uses 40.
            collectedTerminals = source ? collectedTerminals.OrderBy(p => p.Y).ToList() : collectedTerminals.OrderByDescending(p => p.Y).ToList();

            // Index 0 needs at least one terminal; an empty list throws here.
            this.EditRibbon.FunctionalBunchMove.MoveEntity(db, moveIds, collectedTerminals[0], droppedPt);
        }

        /// <summary>
        /// Method used for moving a single object
        /// </summary>
        /// <param name="db">current database</param>
        /// <param name="moveIds">objects to move</param>
        /// <param name="basePt">base point</param>
        /// <param name="displacementPt">dropped point</param>
        /// <summary>Fills the collection with the terminals of the block reference (DWGUtils.GetTerminals).</summary>
        internal void GetTerminals(Database db, ObjectId id, ref Point3dCollection terminals)
        {
            terminals.Clear();
            foreach (Point3d pt in Utils.Instance.Dwg.GetTerminals(db, id)) terminals.Add(pt);
        }

        internal void MoveEntity(Database db, List<ObjectId> moveIds, Point3d basePt, Point3d displacementPt)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // The same displacement is used for every id, so the group keeps its shape.
                    // With a base of (0,5) and a drop point of (10,5), every entity shifts by
                    // (10,0).
                    Matrix3d mat = Matrix3d.Displacement(basePt.GetVectorTo(displacementPt));
                    foreach (ObjectId id in moveIds)
                    {
                        // Only block references are expected; any other entity gives null and
                        // throws on the next line.
                        BlockReference br = trans.GetObject(id, OpenMode.ForWrite) as BlockReference;
                        br.TransformBy(mat);
                    }

                    trans.Commit();
                }
                catch
                {
                    // A failure leaves the transaction uncommitted, so no entity in the group is
                    // moved.
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    ed.WriteMessage("\nEntity was erased...");
                }
            }
        }

        /// <summary>
        /// Method used for creating the base point while moving objects
        /// </summary>
        /// <param name="db">current database</param>
        /// <param name="sldcompList">all sldcomponents</param>
        /// <param name="bsource">is the base component a source</param>
        /// <returns>return a point in 3d</returns>
        internal Point3d GetBasePoint(Database db, List<SLDComponent> sldcompList, bool bsource)
        {
            // The last component in the list sets the base point, so the list must not be empty.
            SLDComponent slcomp = sldcompList[sldcompList.Count - 1];
            Point3dCollection terminals = new Point3dCollection();
            slcomp.GetTerminals(db, slcomp.ComponentId.Value, ref terminals);

            Point3d result;

            if (bsource)
            {
                // A source uses its second terminal, so it must have at least two.
                result = terminals[1];
            }
            else
            {
                List<SLDComponent> protList = sldcompList.Where(p => p.NetComponent is ProtectionComponent).ToList();

                // When the list holds exactly two protection components, the terminals are read
                // from the first component's id instead of the last one's.
                if (protList.Count == 2)
                {
                    terminals = new Point3dCollection();
                    slcomp.GetTerminals(db, sldcompList[0].ComponentId.Value, ref terminals);
                }

                result = terminals[0];
            }

            return result;
        }
    }
}
