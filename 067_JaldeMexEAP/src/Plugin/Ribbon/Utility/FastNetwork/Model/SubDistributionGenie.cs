/*
 * A sub-distribution element of the fast-network builder: a distribution block fed through
 * interconnection genies in Inters, which serve as its sources. The default source is one
 * interconnection placed SourceHeight above the origin, and ReCalcSourceOrigin lines the
 * interconnections up 160 units apart around the centre of the items. GenerateFunctionalBunch
 * builds a chain with the first interconnection at the top, a busbar distribution bunch below it
 * and each item's bunch below the busbar.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model
{
    [DataContract()]
    public class SubDistributionGenie:DistributionGenie
    {
        [DataMember]
        public List<InterconnectionGenie> Inters { get; set; }

        public SubDistributionGenie() : this(new Point3d()) { }

        [JsonConstructor()]
        public SubDistributionGenie(Point3d origin)
            :base(FunctionalBlockEnumerator.DistributionalFunctionalBlock, origin)
        {
            this.Inters = new List<InterconnectionGenie>();
        }
        protected override void CreateDefaultSource(Point3d origin)
        {
            Point3d defaultSrcOrigin = new Point3d(origin.X, origin.Y + this.SourceHeight, origin.Z);
            InterconnectionGenie g = new InterconnectionGenie(FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock, defaultSrcOrigin);
            Inters.Add(g);
        }
        protected override void ReCalcSourceOrigin()
        {
            if (IsFixed)
            {
                return;
            }
            // At least two slots are assumed so a lone item still gets a centred layout. With 3
            // items the first interconnection sits at Origin.X - 80; with 0, 1, 2 or 4 items it
            // sits at Origin.X; each later one is 160 further right.
            int numItems = (Items.Count < 2 ? 2 : Items.Count);

            double space = 160.0;
            double width = (numItems - 1) * space;
            double srcStart = (width)/2.0;
            double groupOrigin = (-1 * srcStart) + Origin.X - space/2;
            int step = (numItems) / 2;
            double xPosition = groupOrigin + step * space;
            foreach (var src in Inters)
            {
                src.Origin = new Point3d(xPosition, Origin.Y + this.SourceHeight, Origin.Z);
                xPosition = xPosition + space;
            }
        }

        public override FunctionalBunch GenerateFunctionalBunch()
        {
            BusbarDistributionBunch subBusbarBunch = new BusbarDistributionBunch();
            // The interconnection is the root of the chain returned, with the busbar bunch as its
            // only child added here and the items' bunches under the busbar in list order.
            FunctionalBunch interBunch = Inters[0].GenerateFunctionalBunch();
            interBunch.Downstream.Add(subBusbarBunch);
            foreach (BlockGenie bg in Items)
            {
                FunctionalBunch bunch= bg.GenerateFunctionalBunch();
                subBusbarBunch.Downstream.Add(bunch);
            }
            return interBunch;
        }

        /// <summary>
        /// Exposes a new list holding the interconnections as block genies, so adding to it leaves
        /// Inters unchanged.
        /// </summary>
        protected override List<BlockGenie> SourceList { get { return Inters.ToList<BlockGenie>(); } }

        protected override double SourceHeight {
            get {
                double height = 187.3487;
                return height; }
        }

        protected override List<FunctionalBlockEnumerator> AvailableBlockTypes
        {
            get
            {
                List<FunctionalBlockEnumerator> list = new List<FunctionalBlockEnumerator>();
                // With a single type, CycleBlockType returns early and the block never changes.
                list.Add(FunctionalBlockEnumerator.DistributionalFunctionalBlock);
                return list;
            }
        }
    }
}
