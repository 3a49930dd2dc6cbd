/*
 * Wraps one DistributionComponent, a NetBusbar until it is replaced, as a distribution bunch.
 * BlockType and Components are both computed from that single field on every read. Transpose
 * replaces the field with whatever the component's own Transpose returns.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContract]
    public class BusbarDistributionBunch : DistributionBunch
    {
        private DistributionComponent distribution = null;
        [DataMember]
        public DistributionComponent Distribution
        {
            get { return distribution; }
            set { distribution = value; }
        }

        /// <summary>
        /// When DataContractSerializer reads this type, the constructor does not run, so
        /// Distribution then comes only from the data.
        /// </summary>
        public BusbarDistributionBunch()
            : base()
        {
            distribution = new NetBusbar();
        }

        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                // The shared helper instance resolves the type under the key
                // "DistributionBlockType" from the current component. Nothing is cached, so
                // replacing distribution changes the answer on the next read.
                FunctionalBunchTypeEnumeration fbt = FunctionalBlockTypeHelper.Instance.GetFunctionalType("DistributionBlockType", distribution);
                return fbt;
            }
        }

        public override IEnumerable<NetComponent> Components
        {
            get
            {
                // Builds a new one-item list on each call, so adding to or removing from the
                // returned list leaves the bunch unchanged.
                List<NetComponent> list = new List<NetComponent>();
                list.Add( distribution); 
                return list;
            }
        }

        public override void Transpose(NetComponent comp)
        {
            // The result must be a DistributionComponent; any other type becomes null through the
            // as cast.
            distribution = distribution.Transpose(comp) as DistributionComponent;
        }

        public override void Transpose(List<NetComponent> comps)
        {
            // Applied in list order, each step acting on the component produced by the previous
            // one, so reordering comps can change the final component.
            foreach (NetComponent com in comps)
            {
                Transpose(com);
            }

        }
    }
}
