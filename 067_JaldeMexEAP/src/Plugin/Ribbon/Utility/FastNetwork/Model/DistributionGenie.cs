/*
 * Models a busbar together with its sources, a row of items below it and optional markers, and
 * keeps their drawing positions in step. Items holds loads and nested sub-networks in
 * left-to-right order, and Loads and Subs are filtered snapshots of it. Each subclass supplies its
 * own source list, source height and source layout. IncreamentLoad, DecreamentLoad and Connect
 * change the item count and then call ReScale, which stretches the busbar block along X, and
 * ReCalcOrigin, which respaces loads 160 units apart. Drawing, disposal and hit tests recurse into
 * sub-networks; RePositionAll covers only this level, and OffsetAllPostition adds the recursion.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model
{
    using Resources;

    [DataContract]
    public abstract class DistributionGenie : BlockGenie
    {
        #region Abstract Methods & Patterns

        /// <summary>
        /// Supplied by the subclass. Every walk below handles SourceList before the busbar itself,
        /// and Connect reads its first element, so it must hold at least one source before Connect
        /// is called.
        /// </summary>
        protected abstract List<BlockGenie> SourceList { get; }

        /// <summary>
        /// CreateDefaultNetwork calls this with a point 100 units left of Origin. The later
        /// ReCalcOrigin calls ReCalcSourceOrigin, which may move that source again.
        /// </summary>
        protected abstract void CreateDefaultSource(Point3d origin);

        // 当创建一串连续的Load，或者修改连续的Loads的个数的时候调用
        protected abstract void ReCalcSourceOrigin();
        /// <summary>
        /// Vertical span that Extents adds above the busbar, and the drop applied to the
        /// sub-busbar's Y in Connect.
        /// </summary>
        protected abstract double SourceHeight { get; }

        #endregion

        #region Internal Items(Non-Sources) Related Patterns

        /// <summary>
        /// Serialized list of everything hanging below the busbar, in left-to-right order.
        /// ReCalcOrigin gives every index a 160-unit slot, whether or not the item is a load.
        /// </summary>
        [DataMember]
        protected List<BlockGenie> Items { get; set; }

        /// <summary>
        /// Each read builds a fresh list of the LoadGenie items in Items order, so callers can
        /// remove from Items while holding the result.
        /// </summary>
        public IEnumerable<LoadGenie> Loads { get { return Items.FindAll(x => x is LoadGenie).Cast<LoadGenie>().ToList(); } }

        /// <summary>
        /// Same snapshot approach for nested sub-networks. An item of any other type appears in
        /// neither Loads nor Subs.
        /// </summary>
        public IEnumerable<SubDistributionGenie> Subs { get { return Items.FindAll(x => x is SubDistributionGenie).Cast<SubDistributionGenie>().ToList(); } }

        #endregion

        #region Markers between Busbar and Loads

        /// <summary>
        /// Unlike Items, this list has no DataMember attribute, so data-contract serialization
        /// leaves it out. It starts empty from the constructor.
        /// </summary>
        public List<MarkerGenie> Markers { get; set; }

        #endregion

        /// <summary>
        /// Places the busbar at the coordinate origin (0,0,0).
        /// </summary>
        public DistributionGenie(FunctionalBlockEnumerator blockType)
            : this(blockType, new Point3d())
        {

        }

        /// <summary>
        /// 这个类需要支持serialize，但是30dwg不会使用它，所以暂时不加类似的需求
        /// </summary>
        /// <param name="origin"></param>
        public DistributionGenie(FunctionalBlockEnumerator blockType, Point3d origin)
            : base(blockType, origin)
        {
            // Both lists are created here, so Loads, Subs and the marker walks start with empty
            // lists rather than null.
            Items = new List<BlockGenie>();
            Markers = new List<MarkerGenie>();
        }

        /// <summary>
        /// Marks the sources, the busbar and its loads as fixed; sub-networks keep their own flag.
        /// GetPinBlock and GetInsideExtents skip anything unfixed.
        /// </summary>
        public void FixPosition()
        {
            foreach (var item in SourceList)
            {
                item.IsFixed = true;
            }

            IsFixed = true;

            foreach (var load in Loads)
            {
                load.IsFixed = true;
            }
        }

        /// <summary>
        /// The new busbar point is the current block position plus (x, y), with Z kept.
        /// RePositionAll moves this level to that point, and each sub then repeats the same
        /// relative shift, because RePositionAll leaves subs alone.
        /// </summary>
        protected void OffsetAllPostition(double x, double y)
        {
            var offsetWithDp = new Point3d(Block.Position.X + x, Block.Position.Y + y, Block.Position.Z);

            RePositionAll(offsetWithDp);

            foreach (var sub in Subs)
            {
                sub.OffsetAllPostition(x, y);
            }
        }

        // 当创建一串连续的Load，或者修改连续的Loads的个数的时候调用
        protected void ReCalcOrigin()
        {
            // The row is always laid out for at least two slots. With 3 items the span is
            // (3-1)*160 = 320 and the half-width is 160, so slots fall at Origin.X - 160, Origin.X
            // and Origin.X + 160. With 0 or 1 items the first slot is Origin.X - 80.
            var busbarLength = Items.Count < 2 ? 2 : Items.Count;

            // Step1: Reset the first Load's Origin
            var beginBusbarLength = (busbarLength - 1) * 160.0;
            var width = beginBusbarLength / 2;
            var first = -1 * width + Origin.X;

            // Step2: Reset the Source's Origin
            ReCalcSourceOrigin();

            // Every item uses up a 160-unit slot, but only LoadGenie items get a new Origin, at
            // the busbar's Y and Z. Sub-networks keep the position Connect gave them.
            foreach (var load in Items)
            {
                if (load is LoadGenie)
                {
                    var tmp = load as LoadGenie;
                    tmp.Origin = new Point3d(first, Origin.Y, Origin.Z);
                }
                first += 160;
            }
        }

        /// <summary>
        /// 当创建一串连续的Load，或者修改连续的Loads的个数的时候调用
        /// extraLoads表示额外需要加上的Load的数量，因为从GUI填写LoadValue的时候
        /// 可能是1000，可能是从100变到900，前一种情况ExtraLoads-Cnt  = 100
        /// 后一种情况 ExtraLoads == 0。所以需要一个额外的参数ExtraLoads
        /// </summary>
        protected void ReScale(int extraLoads = 0)
        {
            // With fewer than two items the block's scale stays as it is.
            if (Items.Count < 2) return;

            // 新方法，Busbar只用ReScale一次
            var metaLength = 360.0;
            // The target length covers the gaps between existing and extra items, plus 40, and the
            // block's own length is taken as 360. So 3 items give (2*160+40)/360 = 1.0, and 4
            // items give 520/360 ≈ 1.44. Only the X scale changes.
            var beginBusbarLength = (Items.Count - 1 + extraLoads) * 160 + 40;
            var fScale = beginBusbarLength / metaLength;
            Block.ScaleFactors = new Scale3d(fScale, Block.ScaleFactors.Y, Block.ScaleFactors.Z);
        }

        /// <summary>
        /// Stretches the busbar while its end is dragged to dp. Only a drag past the block's left
        /// or right extent counts. For example, dragging 350 units past the right edge gives 2
        /// extra slots, a rescale with extraLoads 2 and a 320-unit move to the right. A drag to the
        /// left moves the block left by the same amount. No items are added here.
        /// </summary>
        public void Extend(Point3d dp)
        {
            var extend = 0.0;
            var rightExtend = true;

            if (null == BaseEntity) return;

            var minPoint = Block.GeometricExtents.MinPoint;
            var maxPoint = new Point3d(Block.GeometricExtents.MaxPoint.X, minPoint.Y, 0.0);

            // 鼠标拖动到右边
            if (dp.X > maxPoint.X)
            {
                extend = dp.X - maxPoint.X;
                rightExtend = true;
            }
            // 鼠标拖动到左边
            else if (dp.X < minPoint.X)
            {
                extend = minPoint.X - dp.X;
                rightExtend = false;
            }
            else return;

            // The integer cast truncates, so an overshoot under 160 units changes nothing.
            var extendLoadCnt = (int)(extend / 160.0);

            if (0 < extendLoadCnt)
            {
                ReScale(extendLoadCnt);
                // 左边Extend比较绕，为了实现整个Busbar左侧的视觉是不动的，需要把位置左移
                var diff = rightExtend ? 160 * extendLoadCnt : -160 * extendLoadCnt;

                // Move Busbar
                var tmpPt = new Point3d(Block.Position.X + diff, Block.Position.Y, Block.Position.Z);
                Block.Position = tmpPt;
            }
        }

        /// <summary>
        /// Appends numLoads passive loads, then respaces the whole row. Each new load first gets a
        /// provisional X, starting at the last item's X (or Origin.X - 180 when Items is empty)
        /// with Y 5 below Origin. ReCalcOrigin then overwrites X and Y of every load.
        /// </summary>
        public void IncreamentLoad(int numLoads = 1)
        {
            double accum = Origin.X - 180;
            if (Items.Count > 0)
            {
                accum = Items.Last().Origin.X;
            }

            for (int i = 0; i < numLoads; i++)
            {
                var newLoad = new LoadGenie(FunctionalBlockEnumerator.PassiveLoadFunctionalBlock,
                    new Point3d(accum, Origin.Y - 5, Origin.Z));
                Items.Add(newLoad);
                accum += 160;
            }
            ReScale(0);
            ReCalcOrigin();
        }

        public void DecreamentLoad()
        {
            // At least one load always remains. The removed load's block is disposed before the
            // load leaves Items.
            if (Loads.Count() > 1)
            {
                var tmp = Loads.Last();
                if (null != tmp.Block) tmp.Block.Dispose();
                Items.Remove(tmp);
            }

            ReScale(0);
            ReCalcOrigin();
        }

        /// <summary>
        /// The source comes first and the loads second. IncreamentLoad ends in ReCalcOrigin, which
        /// calls ReCalcSourceOrigin, so the subclass re-places the default source once the load
        /// count is known.
        /// </summary>
        public void CreateDefaultNetwork(int numLoads = 3)
        {
            CreateDefaultSource(new Point3d(-100 + Origin.X, Origin.Y, Origin.Z));
            IncreamentLoad(numLoads);
        }

        public SubDistributionGenie CreateSubNetwork(int numLoads = 3)
        {
            // numLoads is passed on, so the sub gets the requested number of loads.
            var sub = new SubDistributionGenie();
            sub.CreateDefaultNetwork(numLoads);

            return sub;
        }

        /// <summary>
        /// Disposes the sources, the busbar and its loads, then each sub-network recursively. Items
        /// that are neither loads nor subs are not visited.
        /// </summary>
        public virtual void DisposeAll()
        {
            foreach (var source in SourceList)
            {
                source.Dispose();
            }
            Dispose();

            foreach (var load in Loads)
            {
                load.Dispose();
            }

            foreach (var sub in Subs)
            {
                sub.DisposeAll();
            }
        }

        /// <summary>
        /// Draw order is sources, busbar, loads, markers, then sub-networks recursively. The drag
        /// point and the fixed-only flag are passed down unchanged.
        /// </summary>
        public virtual void DrawAll(WorldDraw draw, Point3d dragPoint, bool drawOnlyFixed = false)
        {
            foreach (var source in SourceList)
            {
                source.WorldDraw(draw, dragPoint, drawOnlyFixed);
            }
            WorldDraw(draw, dragPoint, drawOnlyFixed);

            foreach (var load in Loads)
            {
                load.WorldDraw(draw, dragPoint, drawOnlyFixed);
            }

            foreach(var marker in Markers)
            {
                // The marker remains the same 
                marker.WorldDraw(draw, dragPoint, false);
            }

            foreach (var sub in Subs)
            {
                sub.DrawAll(draw, dragPoint, drawOnlyFixed);
            }
        }

        /// <summary>
        /// Passes the same point to every source, the busbar, every load and every marker.
        /// Sub-networks are not moved here, which is why OffsetAllPostition recurses on its own.
        /// </summary>
        public void RePositionAll(Point3d pt)
        {
            // if the object is not serialized, we have no posibility to update the attributes from the BaseEntity
            // only this operation will not lead to this situation.
            foreach (var source in SourceList)
            {
                source.RePosition(pt);
            }
            RePosition(pt);

            foreach (var load in Loads)
            {
                load.RePosition(pt);
            }

            foreach (var marker in Markers)
            {
                // Markers update their positions with the Busbar's
                marker.RePosition(pt);
            }
        }

        // 找到除Sources外，离pt距离最近的Busbar（或者Sub）
        // Sub也包括自己
        protected DistributionGenie Drill(Point3d pt,out double dist)
        {
            // dist is set whenever the block exists, but the busbar is a candidate only when pt
            // lies more than 5 units below the block position. With the block at Y 100, a point at
            // Y 94 qualifies and one at Y 96 returns null.
            dist = 0;
            if (null == Block) return null;

            dist = pt.DistanceTo(Block.Position);
            if(pt.Y < (Block.Position.Y - 5))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Subs are searched only if this busbar qualifies itself, and the last sub that returns a
        /// result replaces the candidate. Each qualifying busbar is added to distDict with its
        /// distance. Dictionary.Add throws if the same busbar is added twice, so each search needs
        /// a fresh dictionary.
        /// </summary>
        public DistributionGenie GetTopNearestBusbar(Point3d jigPt,Dictionary<DistributionGenie,double> distDict)
        {
            double dist = 0;
            DistributionGenie candidate = Drill(jigPt, out dist);
            if (null != candidate)
            {
                distDict.Add(candidate, dist);
                foreach(var sub in Subs)
                {
                    var tmp = sub.GetTopNearestBusbar(jigPt, distDict);
                    if (null != tmp)
                    {
                        candidate = tmp;
                    }
                }
            }
            return candidate;
        }

        /// <summary>
        /// Returns this busbar when pt lies in its own widened extents; otherwise it returns the
        /// last sub whose search matches. An unfixed busbar and its subs are skipped.
        /// </summary>
        public DistributionGenie GetInsideExtents(Point3d pt)
        {
            // only calculate the fixed entities
            if (!IsFixed) return null;

            DistributionGenie foundInnerEntity = IsPinExtents(pt);
            if (null != foundInnerEntity) return this;  // return the parent

            foreach (var sub in Subs)
            {
                var candidate = sub.GetInsideExtents(pt);
                if (null != candidate) foundInnerEntity = candidate;
            }

            return foundInnerEntity;
        }

        // 新需求 不允许连线遮挡浮点柜下方设备
        // x = minX - 150；x = maxX + 150，Y坐标计算MVCell和LVCell
        //连线规则：① 从下层父集幕布连线到上层子集幕布中心，并不能覆盖子集幕布,最后一节线长是source的一半
        public void Connect(DistributionGenie upperBusbar, bool bIsRight)
        {
            // Attaches this busbar as a new end item of upperBusbar: on its right when bIsRight,
            // otherwise on its left. If that end already holds a distribution busbar, nothing
            // changes. upperBusbar.Items must not be empty, since First and Last throw on an empty
            // list.
            int sign = 1;
            BlockGenie last = null;
            BlockGenie first = null;
            if (bIsRight)
            {
                last = upperBusbar.Items.Last();
                if (last is DistributionGenie) return;
                first = upperBusbar.Items.First();
                upperBusbar.Items.Add(this);
            }
            else
            {
                sign = -1;
                last = upperBusbar.Items.First();
                if (last is DistributionGenie) return;
                first = upperBusbar.Items.Last();
                upperBusbar.Items.Insert(0, this);
            }

            //一个sub generic至少包含一个负载，故重新计算总数、原点及排他位置
            upperBusbar.ReScale();
            // The parent is rescaled for its new item count, its loads are respaced, and its level
            // is moved back onto its own block position before any reads are made from it.
            upperBusbar.ReCalcOrigin();
            upperBusbar.RePositionAll(upperBusbar.Block.Position);

            // last is the item that sat at the chosen end before insertion, read after the
            // parent's relayout.
            var lastPt = last.Block.Position;
            // srcX keeps this busbar's offset from its first source. Take last at X 1000, Origin.X
            // 0 and the first source at X -80: srcX is 80, so attaching on the right passes X 1000
            // + 160 + 80 = 1240 to RePositionAll, with Y SourceHeight below the old end item.
            var srcX = Origin.X - SourceList[0].Origin.X;
            var newPosition = new Point3d(lastPt.X + sign * 160 + srcX,
                lastPt.Y - SourceHeight,
                lastPt.Z);
            RePositionAll(newPosition);

            // 当前Busbar连接到父集后达到最大长度，故作为最后一条支路的Busbar（子集）会事与愿违的Overlap父集的Busbar
            // 故在父集中添加一个子集的时候，还需要reposition自身
            if (first is DistributionGenie)
            {
                // A sub already at the opposite end is shifted 80 units: left when attaching on
                // the right, right when attaching on the left.
                var sub = first as DistributionGenie;
                sub.OffsetAllPostition(sign * -80, 0);
            }
        }

        // judge if the entity is inside the Rectange
        public DistributionGenie IsPinExtents(Point3d pt)
        {
            // The comparisons are strict, so a point exactly on the border counts as outside.
            var extent = Extents;

            if (pt.X > extent.MinPoint.X
                && pt.Y > extent.MinPoint.Y
                && pt.X < extent.MaxPoint.X
                && pt.Y < extent.MaxPoint.Y)
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// The first match wins, in this order: the busbar itself, its sources, its loads, then
        /// sub-networks searched recursively. Only fixed entities are tested.
        /// </summary>
        public BlockGenie GetPinBlock(Point3d jigPoint)
        {
            if(IsFixed && Pin(jigPoint))
            {
                return this;
            }

            foreach(var source in SourceList)
            {
                if (!source.IsFixed) continue;
                if(source.Pin(jigPoint))
                {
                    return source;
                }
            }

            foreach(var load in Loads)
            {
                if (!load.IsFixed) continue;
                if(load.Pin(jigPoint))
                {
                    return load;
                }
            }

            foreach(var sub in Subs)
            {
                if (!sub.IsFixed) continue;
                var candidate = sub.GetPinBlock(jigPoint);
                if (null != candidate) return candidate;
            }

            return null;
        }

        protected Extents3d Extents
        {
            get
            {
                // The block extents are widened downward by a fixed 168.6743 and upward by
                // SourceHeight, and both corners are set to Z 0.
                var extent = Block.GeometricExtents;
                var minPoint = new Point3d(extent.MinPoint.X, extent.MinPoint.Y - 168.6743, 0);
                var maxPoint = new Point3d(extent.MaxPoint.X, extent.MaxPoint.Y + SourceHeight, 0);

                return new Extents3d(minPoint, maxPoint);
            }
        }

        #region Coordinator Sync
        // 只有重新Open的时候需要Transfer
        public override void TransEntity2Position()
        {
            // Cascades to the sources and to every entry of Items, so nested subs run their own
            // override recursively.
            base.TransEntity2Position();
            SourceList.ForEach(x => x.TransEntity2Position());
            Items.ForEach(x => x.TransEntity2Position());
        }

        public override void TransPosition2Entity()
        {
            // Same cascade as TransEntity2Position, over the sources and every entry of Items.
            base.TransPosition2Entity();
            SourceList.ForEach(x => x.TransPosition2Entity());
            Items.ForEach(x => x.TransPosition2Entity());
        }
        #endregion
    }
}
