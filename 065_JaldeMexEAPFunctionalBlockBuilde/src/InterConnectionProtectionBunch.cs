/*
 * Interconnection made of one circuit breaker slot and a connector whose default height is set in
 * the constructor. The block type is looked up from the protection alone. The connector field is
 * itself a data member named Connector, so it round-trips through serialization rather than being
 * recreated by a callback.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]
    public class InterConnectionProtectionBunch : InterConnectionBunch
    {
        ProtectionComponent protection = null;
        [DataMember(Name = "Connector")]
        ConnectorComponent _connector = null;

        public InterConnectionProtectionBunch()
        {
            protection = new NetCircuitBreaker();
            _connector = new ZConnector();
            (_connector as ZConnector).DefaultHeight = 124.6743;
        }
        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                var t = FunctionalBlockTypeHelper.Instance.GetFunctionalType("InterconnexionBlockType", Protection);
                return t;
            }
        }

        /// <summary>
        /// Builds a new list on each read, with the protection first and the connector second.
        /// </summary>
        public override IEnumerable<NetComponent> Components
        {
            get
            {
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(protection);
                comps.Add(_connector);
                return comps;
            }
        }

        public override void Transpose(List<NetComponent> comps)
        {
            foreach (NetComponent comp in comps)
            {
                this.Transpose(comp);
            }
        }

        /// <summary>
        /// A component whose Name contains the substring "bis" (an ordinal, case-sensitive test)
        /// leaves the protection untouched, while every component reaches the connector. A null
        /// Name throws NullReferenceException before either slot is touched.
        /// </summary>
        public override void Transpose(NetComponent comp)
        {
            if (!comp.Name.Contains("bis"))
            {
                protection = protection.Transpose(comp) as ProtectionComponent;
            }
            _connector = _connector.Transpose(comp) as ConnectorComponent;
        }


        [DataMember]
        public ProtectionComponent Protection
        {
            get
            {
                return protection;
            }
            set
            {
                protection = value;
            }
        }


        public override ConnectorComponent Connector
        {
            get
            {
                return _connector;
            }
        }


    }
}
