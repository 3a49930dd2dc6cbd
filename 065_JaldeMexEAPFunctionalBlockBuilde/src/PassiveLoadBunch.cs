/*
 * Builds a load bunch from a protection component, a wiring component, a connector and a passive
 * load, filling each with a default concrete type in the constructor. The three DataMember
 * properties round-trip through data-contract serialization but the connector does not, so the
 * OnDeserialized hook recreates it. Transpose replaces each part with the result of that part's
 * own Transpose call, and GetLoad and GetPowerFactor parse the load's display text into numbers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;
using System.Runtime.Serialization;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// This class provide all possibilities to define defualt passive load bunch
    /// </summary>
    [DataContract]
    public class PassiveLoadBunch : LoadBunch
    {
        ProtectionComponent _switchgear = null;
        WiringComponent _wiring = null;
        LoadComponent _load = null;
        ConnectorComponent _connector = null;

        public PassiveLoadBunch()
        {
            this.Switchgear = new NetCircuitBreaker();
            this.Wiring = new NetCable();
            this.Load = new NetLoad();
            // The connector has no DataMember and no setter, so only this constructor and
            // OnDeserialized assign it.
            _connector = new ZConnector();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so _connector would stay null after
        /// deserialization without this; a fresh ZConnector is created rather than any earlier
        /// state being restored.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_connector == null)
                _connector = new ZConnector();
        }

        #region Public Interface

        [DataMember]
        public ProtectionComponent Switchgear
        {
            get { return _switchgear; }
            set { _switchgear = value; }
        }
        [DataMember]
        public WiringComponent Wiring
        {
            get { return this._wiring; }
            set { this._wiring = value; }
        }

        [DataMember]
        public LoadComponent Load
        {
            get { return _load; }
            set { _load = value; }
        }

        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                // Computed on every read from the key "LoadBlockType" and the switchgear, wiring
                // and load; the connector is left out.
                FunctionalBunchTypeEnumeration type = FunctionalBlockTypeHelper.Instance.GetFunctionalType("LoadBlockType",new NetComponent[] { this.Switchgear, this.Wiring,this.Load });
                return type;
            }
        }

        public override IEnumerable<NetComponent> Components
        {
            get
            {
                // Builds a new list on each call in the order switchgear, wiring, connector, load;
                // changing the list does not change the bunch.
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(_switchgear);
                comps.Add(_wiring);
                comps.Add(_connector);
                comps.Add(_load);
                return comps;
            }
        }

        public override ConnectorComponent Connector
        {
            get { return _connector; }
        }

        public override void Transpose(NetComponent comp)
        {
            // Each result is cast back with as, so a Transpose that returns a different component
            // family leaves the field null.
            _switchgear = _switchgear.Transpose(comp) as ProtectionComponent;
            _wiring = _wiring.Transpose(comp) as WiringComponent;
            _load = _load.Transpose(comp) as LoadComponent;
            _connector = _connector.Transpose(comp) as ConnectorComponent;
        }

        public override void Transpose(List<NetComponent> comps)
        {
            // Applies each comp in list order to all four parts, so later comps act on parts
            // already replaced by earlier ones; an empty list changes nothing.
            foreach (NetComponent comp in comps)
            {
                this.Transpose(comp);
            }
        }

        public override double GetLoad()
        {
            NetLoad passiveLoad = _load as NetLoad;
            // Expects Load to be a NetLoad; Pr text such as "12.5 kW" loses its suffix and parses
            // as 12.5 under the current culture.
            double pr = Convert.ToDouble(passiveLoad.Pr.Replace(" kW", ""));
            return pr;
        }

        public override double GetPowerFactor()
        {
            NetLoad passiveLoad = _load as NetLoad;
            double pfrated = Convert.ToDouble(passiveLoad.CosPhiRated.Replace("P.F.: ", ""));
            return pfrated;
        }
        #endregion
}
}
