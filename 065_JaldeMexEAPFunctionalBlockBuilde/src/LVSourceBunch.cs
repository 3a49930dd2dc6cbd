/*
 * Source bunch made of a NetLvNetworkFeeder, a cable, a circuit breaker and a connector. It
 * matches the generator source bunch slot for slot; only the default source differs. Source,
 * wiring and switchgear are data members, while the connector is recreated after deserialization.
 * On every read, the block type is looked up under the source category from the three main slots.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]
    public class LVSourceBunch : SourceBunch
    {
        private SourceComponent source = null;
        private WiringComponent wiring = null;
        private ProtectionComponent switchgear = null;
        private ConnectorComponent _connector = null;

        public LVSourceBunch()
        {
            Source = new NetLvNetworkFeeder();
            Wiring = new NetCable();
            Switchgear = new NetCircuitBreaker();
            _connector = new ZConnector();
        }

        /// <summary>
        /// The connector is not a data member and deserialization skips the constructor, so without
        /// this callback the slot would stay null.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_connector == null)
                _connector = new ZConnector();
        }

        #region Properties

        [DataMember]
        public SourceComponent Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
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
        public ProtectionComponent Switchgear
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

        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                var t = FunctionalBlockTypeHelper.Instance.GetFunctionalType("SourceBlockType", Source, Wiring, Switchgear);
                return t;
            }
        }

        /// <summary>
        /// Builds a new list on each read, in the order source, wiring, connector, switchgear.
        /// </summary>
        public override IEnumerable<NetComponent> Components
        {
            get
            {
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(source);
                comps.Add(wiring);
                comps.Add(_connector);
                comps.Add(switchgear);

                return comps;
            }
        }

        public override ConnectorComponent Connector
        {
            get
            {
                return _connector;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Offers the same component to all four slots with no name test and stores each result. A
        /// slot becomes null if what it returns is not of that slot's declared type.
        /// </summary>
        public override void Transpose(NetComponent comp)
        {
            source = source.Transpose(comp) as SourceComponent;
            wiring = wiring.Transpose(comp) as WiringComponent;
            switchgear = switchgear.Transpose(comp) as ProtectionComponent;
            _connector = _connector.Transpose(comp) as ConnectorComponent;
        }

        /// <summary>
        /// Runs the single-component overload for each entry in list order, so later components act
        /// on slots that earlier ones have already changed.
        /// </summary>
        public override void Transpose(List<NetComponent> comps)
        {
            foreach (NetComponent comp in comps)
            {
                this.Transpose(comp);
            }
        }
        #endregion
    }
}
