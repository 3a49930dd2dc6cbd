/*
 * Wraps a single distribution component, which defaults to a NetBtsDistribution, as a distribution
 * bunch whose type is looked up under the DistributionBlockType key. Transpose lets each given
 * component replace the held one through that component's own Transpose, in list order. Components
 * returns a new one-item list on each call.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContract]
    public class BtsDistributionBunch:DistributionBunch
    {
        private DistributionComponent distribution = null;
        [DataMember]
        public DistributionComponent Distribution { get { return distribution; } set { distribution = value; } }

        public BtsDistributionBunch()
        {
            distribution = new NetBtsDistribution();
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

        public override void Transpose(NetComponent comp)
        {
            // If the component returns something that is not a DistributionComponent, the as cast
            // leaves distribution null and later calls on it throw.
            distribution = distribution.Transpose(comp) as DistributionComponent;
        }

        public override void Transpose(List<NetComponent> comps)
        {
            foreach (NetComponent comp in comps)
            {
                Transpose(comp);
            }
        }

    }
}
