/*
 * MVSourceBunch groups a source, medium-voltage protection, medium-voltage wiring, transformer,
 * wiring, switchgear and a connector into one bunch serialized by data contract. The constructor
 * fills every slot with a Net* default and a ZConnector. After deserialization a missing connector
 * is recreated, because the connector is not a DataMember and so is not written out. Components
 * lists the seven parts, BlockType asks a helper to classify the six non-connector parts, and
 * Transpose replaces each part with the result of its own Transpose.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContract]
    public class MVSourceBunch : SourceBunch
    {
        private SourceComponent _source = null;
        private MVProtectionComponent _mvProtection = null;
        private MVWiringComponent _mvWiring = null;
        private TransformerComponent _transformer = null;
        private WiringComponent _wiring = null;
        private ProtectionComponent _switchgear = null;
        private ConnectorComponent _connector = null;

        public MVSourceBunch()
        {
            this.Source = new NetSource();
            this.MvProtection = new NetMVProtection();
            this.MvWiring = new NetMVCable();
            this.Transformer = new NetPowerTransformer();
            this.Wiring = new NetCable();
            this.Switchgear = new NetCircuitBreaker();

            // The connector is set through the field because the Connector property only has a
            // getter.
            this._connector = new ZConnector();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // DataContractSerializer does not run constructors and _connector carries no
            // DataMember, so it is null after reading until it is recreated here.
            if (_connector == null)
                _connector = new ZConnector();
        }
        

        public override IEnumerable<NetComponent> Components
        {
            get
            {
                // A new list is built on each call, so adding to or removing from it leaves the
                // bunch's fields unchanged. Note that the connector comes before the switchgear in
                // this order.
                List<NetComponent> list = new List<NetComponent>();
                list.Add(_source);
                list.Add(_mvProtection);
                list.Add(_mvWiring);
                list.Add(_transformer);
                list.Add(_wiring);
                list.Add(_connector);
                list.Add(_switchgear);
                return list;
            }
        }

        [DataMember]
        public SourceComponent Source
        {
            get { return _source; }
            set { this._source = value; }
        }

        [DataMember]
        public WiringComponent Wiring
        {
            get { return _wiring; }
            set { this._wiring = value; }
        }

        [DataMember]
        public TransformerComponent Transformer
        {
            get { return _transformer; }
            set { this._transformer = value; }
        }

        [DataMember]
        public ProtectionComponent Switchgear
        {
            get { return _switchgear; }
            set { this._switchgear = value; }
        }

        [DataMember]
        public MVProtectionComponent MvProtection
        {
            get { return _mvProtection; }
            set { this._mvProtection = value; }
        }

        [DataMember]
        public MVWiringComponent MvWiring
        {
            get { return _mvWiring; }
            set { this._mvWiring = value; }
        }


        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                // The connector is not passed, so it never affects the classified type.
                FunctionalBunchTypeEnumeration type = Helper.FunctionalBlockTypeHelper.Instance.GetFunctionalType(
                    "SourceBlockType", this.Source, this.MvProtection, this.MvWiring, this.Transformer, this.Wiring, this.Switchgear);
                return type;
            }
        }

        public override ConnectorComponent Connector
        {
            get { return _connector; }
        }
        
        public override void Transpose(NetComponent comp)
        {
            // Each part is replaced by whatever its Transpose returns. The `as` cast yields null
            // when that result is not of the field's type, which leaves the slot null.
            _source = _source.Transpose(comp) as SourceComponent;
            _mvProtection = _mvProtection.Transpose(comp) as MVProtectionComponent;
            _mvWiring = _mvWiring.Transpose(comp) as MVWiringComponent;
            _transformer = _transformer.Transpose(comp) as TransformerComponent;
            _wiring = _wiring.Transpose(comp) as WiringComponent;
            _switchgear = _switchgear.Transpose(comp) as ProtectionComponent;
            _connector = _connector.Transpose(comp) as ConnectorComponent;
        }

        public override void Transpose(List<NetComponent> comps)
        {
            // Components are applied in list order, so later ones act on parts already transposed
            // by earlier ones. An empty list leaves the bunch unchanged.
            foreach (var comp in comps)
            {
                this.Transpose(comp);
            }
        }
    }

}
