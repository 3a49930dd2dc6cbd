/*
 * Interconnection holding a top protection, two wiring slots named wiring and bts (a NetCable and
 * a NetBts by default), and a connector. Transpose routes each component by name. The protection
 * and the connector receive every component, and the "bis" test decides which wiring slot also
 * receives it. The connector is not serialized and is recreated after deserialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]
    public class InterConnectionProtectionWiringBtsBunch : InterConnectionBunch
    {
        ProtectionComponent topProtection = null;
        WiringComponent wiring = null;
        WiringComponent bts = null;
        ConnectorComponent _connector = null;

        public InterConnectionProtectionWiringBtsBunch()
        {
            topProtection = new NetCircuitBreaker();
            wiring = new NetCable();
            bts = new NetBts();
            _connector = new ZConnector();
        }

        /// <summary>
        /// Deserialization bypasses the constructor, and the connector field is not a data member.
        /// Without this callback, Connector would return null after loading.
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
                var t = FunctionalBlockTypeHelper.Instance.GetFunctionalType("InterconnexionBlockType", TopProtection, Wiring, Bts);
                return t;
            }
        }

        /// <summary>
        /// Builds a new list on each read, in the order protection, wiring, connector, bts.
        /// </summary>
        public override IEnumerable<NetComponent> Components
        {
            get
            {
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(topProtection);
                comps.Add(wiring);
                comps.Add(_connector);
                comps.Add(bts);
                return comps;
            }
        }

        /// <summary>
        /// Applies the components in list order. A null list throws when the loop starts.
        /// </summary>
        public override void Transpose(List<NetComponent> comps)
        {
            foreach (NetComponent comp in comps)
            {
                this.Transpose(comp);
            }
        }

        /// <summary>
        /// Example: a component with "bis" in its name goes to topProtection, bts and the
        /// connector, and leaves wiring as it was. Any other name goes to wiring instead of bts.
        /// Both wiring slots are WiringComponent, so only the name tells them apart.
        /// </summary>
        public override void Transpose(NetComponent comp)
        {
            topProtection = topProtection.Transpose(comp) as ProtectionComponent;

            if (comp.Name.Contains("bis"))
            {
                bts = bts.Transpose(comp) as WiringComponent;
            }
            else
            {
                wiring = wiring.Transpose(comp) as WiringComponent;
            }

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
        public WiringComponent Bts
        {
            get
            {
                return bts;
            }
            set
            {
                bts = value;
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
