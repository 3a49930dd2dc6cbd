/*
 * Concrete busbar that owns a list of source blocks and an optional FlyingBusbar. It fills in the
 * abstract parts of DistributionGenie: default source creation, source layout near the centre of
 * the load row, and a source height that grows when an MV source is present. DrawAll and
 * DisposeAll extend the base walk to the FlyingBusbar. GenerateFunctionalBunch builds a busbar
 * bunch with the sources upstream and every item downstream.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model
{
    using Resources;

    [DataContract]
    public class MainDistributionGenie : DistributionGenie
    {
        /// <summary>
        /// Serialized source list; SourceList gives the base class a copy of it.
        /// </summary>
        [DataMember]
        public List<SourceGenie> Sources { get; set; }

        /// <summary>
        /// Optional second busbar. When set, it is drawn and disposed after everything handled by
        /// the base walk.
        /// </summary>
        [DataMember]
        public DistributionGenie FlyingBusbar { get; set; }

        /// <summary>
        /// Returns a new list on each read, so adding to or removing from the result leaves Sources
        /// unchanged.
        /// </summary>
        protected override List<BlockGenie> SourceList { get { return Sources.ToList<BlockGenie>(); } }

        /// <summary>
        /// Any source of type MVSourceFunctionalBlock raises the height from 163.6743 to 318.6743.
        /// The value feeds Extents and the vertical drop in Connect.
        /// </summary>
        protected override double SourceHeight
        {
            get
            {
                // FBs Source有两种类型，一个是Circuit Breaker Source，一个是MV/LV Source，区别主要是CB Source没有变压器，
                SourceGenie mvSource = Sources.Find(x => x.BlockType == FunctionalBlockEnumerator.MVSourceFunctionalBlock);
                // 如果发现有MV/LV Source，那说明是Main Distribution, 计算Extent的时候需要考虑上Transformer的高度
                if (null != mvSource) return 318.6743;

                return 163.6743;
            }
        }

        protected override List<FunctionalBlockEnumerator> AvailableBlockTypes
        {
            get
            {
                var list = new List<FunctionalBlockEnumerator>();
                list.Add(FunctionalBlockEnumerator.DistributionalFunctionalBlock);
                return list;
            }
        }

        public MainDistributionGenie()
            : this(new Point3d())
        {

        }

        [Newtonsoft.Json.JsonConstructor]
        public MainDistributionGenie(Point3d origin)
            :base(FunctionalBlockEnumerator.DistributionalFunctionalBlock, origin)
        {
            // Sources is filled after the base constructor has created Items and Markers.
            Sources = new List<SourceGenie>();
        }

        protected override void CreateDefaultSource(Point3d origin)
        {
            // The default network always starts with an MV source, so SourceHeight reports the
            // larger value afterwards.
            var newSource = new SourceGenie(FunctionalBlockEnumerator.MVSourceFunctionalBlock, origin);
            Sources.Add(newSource);
        }

        // 当创建一串连续的Load，或者修改连续的Loads的个数的时候调用
        protected override void ReCalcSourceOrigin()
        {
            var busbarLength = Items.Count < 2 ? 2 : Items.Count;

            // Step1: Reset the first Load's Origin
            var beginBusbarLength = (busbarLength - 1) * 160.0;
            var width = beginBusbarLength / 2;
            var first = -1 * width + Origin.X;

            // Sources start at a slot boundary near the middle of the load row and step 160 units
            // apart, and num uses integer division. With 3 items, first is Origin.X - 160 and num
            // is 1, so x is Origin.X - 80. With 2 or 4 items the first source lands at Origin.X.
            var num = busbarLength / 2;
            var x = first + (num * 160 - 80);
            foreach(var source in Sources)
            {
                source.Origin = new Point3d(x, Origin.Y, Origin.Z);
                x += 160;
            }
        }

        public override void DrawAll(WorldDraw draw, Point3d dragPoint, bool drawOnlyFixed = false)
        {
            base.DrawAll(draw, dragPoint, drawOnlyFixed);
            if (null != FlyingBusbar)
            {
                FlyingBusbar.DrawAll(draw, dragPoint, drawOnlyFixed);
            }
        }

        public override void DisposeAll()
        {
            base.DisposeAll();
            if (null != FlyingBusbar)
            {
                FlyingBusbar.DisposeAll();
            }
        }

        public override FunctionalBunch GenerateFunctionalBunch()
        {
            var bunch = new BusbarDistributionBunch() as DistributionBunch;
            // The bunch origin is the left end of the load row. With 3 items and EntityPosition.X
            // 500, the width is 160 and the origin X is 340.
            var beginBusbarLength = (Items.Count - 1) * 160.0;
            var width = beginBusbarLength / 2;
            var origin = new Point3d(EntityPosition.X - width, EntityPosition.Y, EntityPosition.Z);
            bunch.SetOrigin(origin);
            // Upstream is filled in source order and downstream in item order.
            foreach (var source in Sources)
            {
                var upstreamBunch = source.GenerateFunctionalBunch();
                bunch.Upstream.Add(upstreamBunch);
            }
            foreach (var item in Items)
            {
                var downstreamBunch = item.GenerateFunctionalBunch();
                bunch.Downstream.Add(downstreamBunch);
            }
            return bunch;
        }
    }
}
