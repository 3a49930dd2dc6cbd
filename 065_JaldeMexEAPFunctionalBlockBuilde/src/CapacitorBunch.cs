/*
 * Groups a circuit breaker, a cable, a connector and a capacitor into one functional bunch. The
 * constructor makes the defaults, and the factory replaces them through Transpose. Capacitor,
 * Wiring and Switchgear are data members, while the connector is rebuilt as a new ZConnector
 * before each deserialization. BlockType is looked up under the BlockType key from the three
 * data-member components only.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContract]
    public class CapacitorBunch : FunctionalBunch
    {
        public CapacitorBunch()
        {
            capacitor = new NetCapacitor();
            Wiring = new NetCable();
            Switchgear = new NetCircuitBreaker();
            _connector = new ZConnector();
        }

        /// <summary>
        /// Typed as PowerCompensator, so Transpose keeps any PowerCompensator result, not only a
        /// NetCapacitor.
        /// </summary>
        PowerCompensator capacitor = null;
        [DataMember]
        public PowerCompensator Capacitor { get { return capacitor; } set { capacitor = value; } }

        WiringComponent wiring = null;
        [DataMember]
        public WiringComponent Wiring { get { return wiring; } set { wiring = value; } }


        ProtectionComponent switchgear = null;
        [DataMember]
        public ProtectionComponent Switchgear { get { return switchgear; } set { switchgear = value; } }

        public override IEnumerable<NetComponent> Components
        {
            get
            {
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(switchgear);
                comps.Add(wiring);
                comps.Add(_connector);
                comps.Add(capacitor);
                return comps;
            }
        }

        /// <summary>
        /// No DataMember, so it is set by the constructor or, on deserialization, by
        /// OnDeserializing.
        /// </summary>
        ConnectorComponent _connector = null;

        /// <summary>
        /// OnDeserializing runs before member values are read, and deserialization of a data
        /// contract does not run the constructor. On that path, this is the only place the
        /// connector gets set.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            _connector = new ZConnector();
        }

        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                FunctionalBunchTypeEnumeration type = FunctionalBlockTypeHelper.Instance.GetFunctionalType("BlockType",
                    new NetComponent[] { Switchgear, Wiring,  Capacitor });
                return type;
            }
        }

        public override void Transpose(NetComponent comp)
        {
            // The order is switchgear, wiring, connector, capacitor, matching Components. Each as
            // cast leaves null if the returned object has another type.
            switchgear = switchgear.Transpose(comp) as ProtectionComponent;
            wiring = wiring.Transpose(comp) as WiringComponent;
            _connector = _connector.Transpose(comp) as ConnectorComponent;
            capacitor = capacitor.Transpose(comp) as PowerCompensator;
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
