/*
 * Interconnection with two circuit breakers on either side of a cable, plus a connector that is
 * recreated after deserialization rather than stored. Transpose splits incoming components between
 * the top and bottom protection by name, while the wiring and the connector receive every
 * component. The block type is looked up from the top protection, the wiring and the bottom
 * protection, in that order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]
    public class InterConnectionProtectionWiringProtectionBunch : InterConnectionBunch
    {
        ProtectionComponent topProtection = null;
        WiringComponent wiring = null;
        ProtectionComponent bottomProtection = null;
        ConnectorComponent _connector = null;

        public InterConnectionProtectionWiringProtectionBunch()
        {
            topProtection = new NetCircuitBreaker();
            wiring = new NetCable();
            bottomProtection = new NetCircuitBreaker();
            _connector = new ZConnector();
          
        }

        /// <summary>
        /// Deserialization skips the constructor, and the connector is not a data member. This
        /// callback refills the slot with a new default connector.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_connector == null)
                _connector = new ZConnector();
        }
        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                var t = FunctionalBlockTypeHelper.Instance.GetFunctionalType("InterconnexionBlockType", TopProtection, Wiring, BottomProtection);
                return t;
            }
        }

        /// <summary>
        /// Builds a new list on each read: top protection, wiring, connector, bottom protection.
        /// The connector therefore sits between the two breakers.
        /// </summary>
        public override IEnumerable<NetComponent> Components
        {
            get
            {
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(topProtection);
                comps.Add(wiring);
               
                comps.Add(_connector);
                comps.Add(bottomProtection);
               
               
                return comps;
            }
        }

        /// <summary>
        /// An empty list leaves every slot as it is.
        /// </summary>
        public override void Transpose(List<NetComponent> comps)
        {
            foreach (NetComponent comp in comps)
            {
                this.Transpose(comp);
            }
        }

        /// <summary>
        /// Names containing "bis" go to bottomProtection and all others go to topProtection, so
        /// each component reaches exactly one protection. Example: passing "Q1" and then "Q1bis"
        /// sends the first to the top breaker and the second to the bottom one. Both also pass
        /// through the wiring and the connector.
        /// </summary>
        public override void Transpose(NetComponent comp)
        {
            if (comp.Name.Contains("bis"))
            {
                bottomProtection = bottomProtection.Transpose(comp) as ProtectionComponent;
            }
            else
            {
                topProtection = topProtection.Transpose(comp) as ProtectionComponent;
            }

            wiring = wiring.Transpose(comp) as WiringComponent;

            _connector = _connector.Transpose(comp) as ConnectorComponent;
        }

        [DataMember]
        public ProtectionComponent TopProtection
        {
            get
            {
                return topProtection;
            }
            set
            {
                topProtection = value;
            }
        }

        [DataMember]
        public WiringComponent Wiring
        {
            get
            {
                return wiring;
            }
            set
            {
                wiring = value;
            }
        }
        [DataMember]
        public ProtectionComponent BottomProtection
        {
            get
            {
                return bottomProtection;
            }
            set
            {
                bottomProtection = value;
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
