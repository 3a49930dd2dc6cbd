/*
 * Interconnection of a circuit breaker, a cable and a switch, each replaceable through Transpose,
 * plus a connector that is not serialized and is recreated after deserialization. The block type
 * is looked up from the protection, the wiring and the switchgear, in that order. It is recomputed
 * on every read, so it reflects any slot that a transpose or a setter has replaced.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]
    public class InterConnectionProtectionWiringSwitchBunch : InterConnectionBunch
    {
        ProtectionComponent protection = null;
        WiringComponent wiring = null;
        SwitchgearComponent switchgear = null;
        ConnectorComponent _connector = null;



        public InterConnectionProtectionWiringSwitchBunch()
        {
            protection = new NetCircuitBreaker();
            wiring = new NetCable();
            switchgear = new NetSwitch();
            _connector = new ZConnector();
        }

        /// <summary>
        /// Data contract deserialization builds the object without running the constructor, and the
        /// connector field is not a data member. This callback is what keeps Connector non-null
        /// after loading.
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
                var t = FunctionalBlockTypeHelper.Instance.GetFunctionalType("InterconnexionBlockType", Protection, Wiring, Switchgear);
                return t;
            }
        }

        /// <summary>
        /// Builds a new list on each read. The connector is placed third, just before the switch.
        /// </summary>
        public override IEnumerable<NetComponent> Components
        {
            get
            {
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(protection);
                comps.Add(wiring);
                comps.Add(_connector);
                comps.Add(switchgear);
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
        /// This class has no name test, so every component is offered to all four slots. The switch
        /// slot is typed SwitchgearComponent, so if it returns an object of any other type, the as
        /// cast leaves the slot null.
        /// </summary>
        public override void Transpose(NetComponent comp)
        {
            protection = protection.Transpose(comp) as ProtectionComponent;
            wiring = wiring.Transpose(comp) as WiringComponent;
            switchgear = switchgear.Transpose(comp) as SwitchgearComponent;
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
        public SwitchgearComponent Switchgear
        {
            get
            {
                return switchgear;
            }
            set
            {
                switchgear = value;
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
