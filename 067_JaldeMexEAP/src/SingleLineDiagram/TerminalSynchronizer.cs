using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    ///     Represents a helper class that finds the ID of the AutoCAD object (Entity) with respect to a given
    ///     net component number for a given NetComponent.
    /// </summary>
    public partial class TerminalSynchronizer
    {
        /// <summary>
        ///     Holds the ComponentInfo list.
        /// </summary>
        private readonly List<ComponentInfo> componentInfoList = new List<ComponentInfo>();

        /// <summary>
        ///     Represents the AutoCAD database(database of the current drawing).
        /// </summary>
        private readonly Database _db = null;

        /// <summary>
        ///     A constructor which expects an AutoCAD database instance.
        /// </summary>
        /// <param name="db">The AutoCAD Database.</param>
        public TerminalSynchronizer(Database db)
        {
            _db = db;
        }

        /// <summary>
        ///     Returns the AutoCAD GroupId for the given AutoCAD Entity
        /// </summary>
        /// <param name="ent">An AutoCAD Entity</param>
        /// <returns>An AutoCAD ObjectId</returns>
        private ObjectId? GetComponentGroup(Entity ent, Transaction trans)
        {
            // A component is tied to its attribute block through an AutoCAD Group, found among the
            // entity's persistent reactors.
            using (ObjectIdCollection idsc = ent.GetPersistentReactorIds())
            {
                foreach (ObjectId id in idsc)
                {
                    using (DBObject obj = trans.GetObject(id, OpenMode.ForRead))
                    {
                        if (obj is Group)
                        {
                            Group group = obj as Group;
                            // Only a group of exactly two entities counts as a pairing, the
                            // component plus its attribute block; the first such group wins.
                            if (group.GetAllEntityIds().Count() == 2)
                            {
                                return id;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///     Finds the ID of the AutoCAD object (Entity) having the attributes for a given net component number for a NetComponent
        /// </summary>
        /// <param name="compId">AutoCAD ObjectId.</param>
        /// <returns> Returns an AutoCAD ObjectId which has the attribute block.</returns>
        internal ObjectId? GetAttributeBlockId(ObjectId compId)
        {
            ObjectId? attBlockId = null;

            using (Transaction trans = _db.TransactionManager.StartTransaction())
            {
                Entity ent = trans.GetObject(compId, OpenMode.ForRead) as Entity;
                // The transaction is disposed without Commit, which is enough here since objects
                // are only opened for reading.
                attBlockId = GetAttributeBlockId(ent, trans);
            }

            return attBlockId;
        }

        /// <summary>
        ///     Finds the ID of the AutoCAD object (Entity) having the attributes for a given net component number for a NetComponent
        /// </summary>
        /// <param name="compEnt">AutoCAD Entity.</param>
        /// <param name="trans">The active transaction.</param>
        /// <returns> Returns an AutoCAD ObjectId which has the attribute block.</returns>
        internal ObjectId? GetAttributeBlockId(Entity compEnt, Transaction trans)
        {
            ObjectId? gid = GetComponentGroup(compEnt, trans);
            if (gid == null)
            {
                return null;
            }
            Group group = trans.GetObject(gid.Value, OpenMode.ForRead) as Group;
            ObjectId[] objIds = group.GetAllEntityIds();
            // The id array is copied out before the group is disposed, so the loop below does not
            // touch the group.
            group.Dispose();

            foreach (ObjectId objId in objIds)
            {
                if (objId != compEnt.ObjectId)
                {
                    using (Entity ent = trans.GetObject(objId, OpenMode.ForRead) as Entity)
                    {
                        if (ent is BlockReference)
                        {
                            string blockName = Utils.Instance.Dwg.GetBlockName(trans, ent as BlockReference);
                            // The partner must be a block reference whose name is a
                            // NetAttBlockNameEnumerator member; any other group member is ignored.
                            if (Enum.IsDefined(typeof (NetAttBlockNameEnumerator), blockName))
                            {
                                return objId;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        ///     Manipulate terminalList when block is a dynamic block with a custom parameter visibility
        /// </summary>
        /// <param name="bref">The Block Reference.</param>
        /// <param name="terminalList">The Terminal List.</param>
        /// <returns>Returns the manipulated terminal list.</returns>
        private List<TerminalInfo> ManipulateTerminalsForZConnector(BlockReference bref, List<TerminalInfo> terminalList)
        {
            if (!bref.IsDynamicBlock) return terminalList;

            DynamicBlockReferencePropertyCollection propColl = bref.DynamicBlockReferencePropertyCollection;
            // Only the "SingleLine" visibility state is adjusted. A dynamic block without a
            // Visibility1 property may fail here.
            string visibility = Utils.Instance.Dwg.GetDynamicProperty(propColl, "Visibility1").ToString();

            if (visibility != singleLine)
            {
                return terminalList;
            }

            // The method needs at least two terminals; fewer throws ArgumentOutOfRangeException.
            double dist = terminalList[0].Point.DistanceTo(terminalList[1].Point);
            double verticalDistance = Double.Parse(Utils.Instance.Dwg.GetDynamicProperty(propColl, "VerDist1").ToString());

            // When the stretched VerDist1 is longer than the drawn terminal gap, terminal 2 is
            // moved along the same direction to that distance. For example, with terminals 5 apart
            // and VerDist1 8, terminal 2 ends up 8 from terminal 1.
            if (verticalDistance > dist)
            {
                double angle = Utils.Instance.Dwg.Angle(terminalList[0].Point, terminalList[1].Point);
                var pt = Utils.Instance.Dwg.PolarPoint(terminalList[0].Point, angle, verticalDistance);
                terminalList[1].Point = pt;
            }
            return terminalList;
        }

        /// <summary>
        ///     Make a mapping of DWG Terminal block to Standard Diagram block
        /// </summary>
        /// <param name="ent">The Block Reference.</param>
        /// <param name="trans">The active transaction.</param>
        private void BuildComponentInfo(Entity ent, Transaction trans)
        {
            // The exact type check excludes subclasses of BlockReference.
            if (ent.GetType() == typeof (BlockReference))
            {
                var bref = ent as BlockReference;
                if (bref.IsErased) return;

                string blockName = Utils.Instance.Dwg.GetBlockName(trans, bref);

                // Only net blocks that have a paired attribute block produce entries.
                if (!Enum.IsDefined(typeof (NetBlockNameEnumerator), blockName))
                {
                    return;
                }

                ObjectId? attBlockId = GetAttributeBlockId(ent, trans);
                if (attBlockId == null)
                {
                    return;
                }

                List<TerminalInfo> terminalList = GetTerminals(bref);

                if (blockName == NetBlockNameEnumerator.ZConnector.ToString())
                {
                    terminalList = ManipulateTerminalsForZConnector(bref, terminalList);
                }

                foreach (TerminalInfo term in terminalList)
                {
                    // One entry is added per terminal, so a block with N terminals shows up N
                    // times.
                    var compInfo = new ComponentInfo(bref.ObjectId, bref.Handle, attBlockId.Value, term, blockName);
                    componentInfoList.Add(compInfo);
                }
            }
        }

        /// <summary>The terminals of the block reference, numbered from 1 in DWGUtils.GetTerminals order.</summary>
        private List<TerminalInfo> GetTerminals(BlockReference bref)
        {
            var terminals = new List<TerminalInfo>();
            foreach (Autodesk.AutoCAD.Geometry.Point3d pt in Utils.Instance.Dwg.GetTerminals(_db, bref.ObjectId))
            {
                terminals.Add(new TerminalInfo(terminals.Count + 1, pt));
            }
            return terminals;
        }

        public List<ComponentInfo> Synchronize()
        {
            // The list is rebuilt from scratch on every call, and the returned list is the same
            // instance held by this object.
            componentInfoList.Clear();
            Utils.Instance.Dwg.TraverseEntities(_db, BuildComponentInfo);
            // Sort relies on ComponentInfo's own comparison; without one it throws
            // InvalidOperationException.
            componentInfoList.Sort();
            return componentInfoList;
        }

        //Constants
        private static readonly string singleLine = "SingleLine";
    }

    // Singed point terminal info
    public class TerminalInfo
    {
        /// <summary> Terminal number from 1 to N</summary>
        public int TerminalNumber { get; set; }

        /// <summary> Coordinate of terminal</summary>
        public Autodesk.AutoCAD.Geometry.Point3d Point { get; set; }

        public override string ToString()
        {
            string s = string.Format("termNum={0}, pt={1}", TerminalNumber, Point);
            return s;
        }

        public TerminalInfo()
        {
        }

        public TerminalInfo(int terminalNum, Autodesk.AutoCAD.Geometry.Point3d pt)
        {
            TerminalNumber = terminalNum;
            Point = pt;
        }
    }
}
