/*
 * Interconnection of a top circuit breaker, a cable and a connector whose default height is set in
 * the constructor. Its block type comes from the protection and the wiring. The connector field is
 * serialized directly under the name Connector.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]
    public class InterConnectionProtectionWiringBunch : InterConnectionBunch
    {
        ProtectionComponent topProtection = null;
        WiringComponent wiring = null;
        [DataMember(Name = "Connector")]
        ConnectorComponent _connector = null;

        public InterConnectionProtectionWiringBunch()
        {
            topProtection = new NetCircuitBreaker();
            wiring = new NetCable();
            _connector = new ZConnector();
            (_connector as ZConnector).DefaultHeight = 64.6743;
        }
        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                var t = FunctionalBlockTypeHelper.Instance.GetFunctionalType("InterconnexionBlockType", TopProtection, Wiring);
                return t;
            }
        }

        /// <summary>
        /// The order here is protection, connector, wiring, whereas the sibling classes list wiring
        /// before the connector.
        /// </summary>
        public override IEnumerable<NetComponent> Components
        {
            get
            {
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(topProtection);
                comps.Add(_connector);
                comps.Add(wiring);
                return comps;
            }
        }

        /// <summary>
        /// Applies each component in list order.
        /// </summary>
        public override void Transpose(List<NetComponent> comps)
        {
            foreach (NetComponent comp in comps)
            {
                this.Transpose(comp);
            }
        }

        /// <summary>
        /// A component whose Name contains "bis" falls into the empty branch, so topProtection is
        /// kept. Every component, whatever its name, still reaches the wiring and the connector.
        /// For example, with two components where only the second has "bis" in its name, the
        /// protection receives only the first, while the wiring receives both.
        /// </summary>
        public override void Transpose(NetComponent comp)
        {

            if (comp.Name.Contains("bis"))
            {
               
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
        public override ConnectorComponent Connector
        {
            get
            {
                return _connector;
            }
        }

    }
}
