/*
 * A placeable element of the fast-network builder drawn as an AutoCAD block reference whose block
 * name equals its FunctionalBlockEnumerator value. Building a genie creates an in-memory
 * BlockReference from the block definition in the working drawing, stored as the base entity, and
 * later calls move, draw, hit-test or rebuild that reference. Origin is the genie's own anchor and
 * the block position is Origin plus a drag offset while the genie is not fixed. Subclasses supply
 * the block types they may cycle through and turn themselves into a FunctionalBunch.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Newtonsoft.Json;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model
{
    [DataContract()]
    public abstract class BlockGenie:BasicGenie
    {

        #region Fields
        /// <summary>
        /// Serialized with the data contract; it also names the block definition that CreateEntity
        /// looks up.
        /// </summary>
        [DataMember()]		public FunctionalBlockEnumerator BlockType { get; private set; }
        #endregion
        #region Properties
        protected abstract List<FunctionalBlockEnumerator> AvailableBlockTypes { get; }

        /// <summary>
        /// Reads the base entity as a BlockReference, so it is null when no entity exists or the
        /// entity is of another type.
        /// </summary>
        public BlockReference Block { get => (BaseEntity as BlockReference); set => BaseEntity = value; }
        #endregion


        /// <summary>
        /// Creating a genie fails with an exception when the working drawing has no block
        /// definition named after blockType; color index 4 is set before the entity is built so the
        /// new reference takes it.
        /// </summary>
        public BlockGenie(FunctionalBlockEnumerator blockType , Point3d origin)
        {
            BlockType = blockType;
            this.Origin = origin;
            ColorIndex = 4;
            CreateEntity();
        }

        #region methods
        public abstract FunctionalBunch GenerateFunctionalBunch();

        /// <summary>
        /// create entity by using FunctionalBlockEnumerator
        /// </summary>
        void CreateEntity(Point3d insPt)
        {
            // The existing entity is released first, so a rebuild, for instance from
            // CycleBlockType, leaves one block reference per genie.
            Dispose();
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            string blockName = BlockType.ToString();
            if (!Utils.Instance.Dwg.IsBlockExist(acCurDb, blockName))
            {
                string strMsg = string.Format(CompositeApplicationResource.resBlockDoesNotExistInThisDrawing1, blockName);
                throw new System.Exception(strMsg);
            }

            using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
            {
                // Get the block table from the drawing.
                BlockTable acBlkTbl;
                acBlkTbl = (BlockTable)trans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);


                // Get the block definition from the drawing.
                BlockTableRecord acBlkTblRec;
                acBlkTblRec = (BlockTableRecord)trans.GetObject(acBlkTbl[blockName], OpenMode.ForRead);


                // Create and insert the new block reference.
                this.Block = new BlockReference(insPt, acBlkTblRec.ObjectId);
                Block.ColorIndex = this.ColorIndex;
                trans.Commit();
            }  
        }
        void CreateEntity()
        {
            CreateEntity(Origin);
        }
        /// <summary>
        /// Origin always moves; the block moves only when asked. Offsetting an origin of (10, 20)
        /// by (5, -3) gives (15, 17), with Z kept.
        /// </summary>
        public void OffsetOrigin(double x, double y, bool bShiftPosition = false)
        {
            Origin = new Point3d(Origin.X + x, Origin.Y + y, Origin.Z);
            if (bShiftPosition)
            {
                Block.Position = new Point3d(Block.Position.X + x, Block.Position.Y + y, Block.Position.Z);
            }
        }

        public override void RePosition(Point3d dp)
        {
            // The block lands at Origin plus the offset; an origin of (100, 50, 0) and an offset
            // of (20, -10, 0) place it at (120, 40, 0).
            Point3d pos = new Point3d(dp.X + Origin.X, dp.Y + Origin.Y, dp.Z + Origin.Z);
            Block.Position = pos;
        }


        public override bool WorldDraw(WorldDraw draw, Point3d dp, bool bDrawOnlyFixed)
        {
            if (Block != null)
            {
                // A genie that is not fixed follows the offset on every redraw, while a fixed one
                // stays where it was put.
                if (!IsFixed)
                {
                    this.RePosition(dp);
                }
                // With bDrawOnlyFixed set, loose genies are still moved but only fixed ones are
                // drawn; the result is true in every case, even with no block.
                if (bDrawOnlyFixed)
                {
                    if (IsFixed)
                    {
                        draw.Geometry.Draw(Block);
                    }
                }
                else
                {
                    draw.Geometry.Draw(Block);
                }

            }
            return true;
        }


        public virtual bool Pin(Point3d pt)
        {
            if (Block == null)
                return false;
            // A block with no bounds has no extents to test, so it cannot be picked.
            if (!Block.Bounds.HasValue)
                return false;
            var extent = Block.GeometricExtents;
            // The hit test checks X and Y against the block's extents, edges included, and ignores
            // Z.
            if (pt.X >= extent.MinPoint.X &&
                pt.X <= extent.MaxPoint.X &&
                pt.Y >= extent.MinPoint.Y &&
                pt.Y <= extent.MaxPoint.Y)
            {
                return true;
            }

            return false;
        }

        public override void TransEntity2Position()
        {
            if (Block != null)
            {
                // Copies the block's current position into EntityPosition; TransPosition2Entity
                // does the reverse, and both do nothing when there is no block.
                EntityPosition = new Point3d(Block.Position.ToArray());
            }
        }
        public override void TransPosition2Entity()
        {
            if (Block != null)
            {
                Block.Position = this.EntityPosition;
            }
        }

        public virtual void CycleBlockType()
        {
            var list = this.AvailableBlockTypes;
            // With one type or none there is nothing to cycle to, so the block stays as it is.
            if (list == null || list.Count <= 1) { return; }
            // The next type wraps to the start: with three types and the current one at index 2,
            // the index becomes 3 and falls back to 0; a type missing from the list gives -1 + 1,
            // so the first type is picked.
            int index = list.IndexOf(this.BlockType) + 1;
            if (index >= list.Count)
            {
                index = 0;
            }
            this.BlockType = list[index];
            // The new block is built at the block's current position, not at Origin, so a dragged
            // genie keeps its place on screen.
            CreateEntity(Block.Position);

        }
        #endregion
    }
}
