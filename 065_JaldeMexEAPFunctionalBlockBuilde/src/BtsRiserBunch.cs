/*
 * Has the same shape as BtsDistributionBunch but starts from a NetBtsRiser. The factory picks this
 * class only when a component's exact type is NetBtsRiser. BlockType still uses the
 * DistributionBlockType key with the one held component.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContract]
    public class BtsRiserBunch : DistributionBunch
    {
        private DistributionComponent distribution = null;
        [DataMember]
        public DistributionComponent Distribution { get { return distribution; } set { distribution = value; } }

        public BtsRiserBunch()
        {
            distribution = new NetBtsRiser();
        }

        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                FunctionalBunchTypeEnumeration type = FunctionalBlockTypeHelper.Instance.GetFunctionalType("DistributionBlockType",
                    new NetComponent[] { distribution });
                return type;
            }
        }

        public override IEnumerable<NetComponent> Components
        {
            get
            {
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(distribution);
                return comps;
            }
        }

        /// <summary>
        /// Components are applied one at a time in list order, so each Transpose call sees the
        /// result of the call before it.
        /// </summary>
        public override void Transpose(List<NetComponent> comps)
        {
            foreach (NetComponent comp in comps)
            {
                Transpose(comp);
            }
        }

        public override void Transpose(NetComponent comp)
        {
            // The as cast yields null when the returned object is not a DistributionComponent.
            distribution = distribution.Transpose(comp) as DistributionComponent;
        }
    }
}
