/*
 * Builds a socket load bunch from a protection component, a wiring component, a connector and a
 * NetSocket load, creating default parts in the constructor. Switchgear, Wiring and Load are data
 * members that survive data-contract serialization, while the connector is rebuilt in the
 * OnDeserialized hook. Transpose swaps each part for what its own Transpose returns, and GetLoad
 * and GetPowerFactor turn the socket's display text into numbers.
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
    /// This class provide all possibilities to define defualt socket bunch
    /// </summary>
    [DataContract]
    public class SocketLoadBunch : LoadBunch
    {
        ProtectionComponent _switchgear = null;
        WiringComponent _wiring = null;
        LoadComponent _load = null;
        ConnectorComponent _connector = null;

        public SocketLoadBunch()
        {
            this.Switchgear = new NetCircuitBreaker();
            this.Wiring = new NetCable();
            this.Load = new NetSocket();
            // Set only here and in OnDeserialized, because the connector is neither a DataMember
            // nor settable from outside.
            _connector = new ZConnector();
        }

        /// <summary>
        /// Runs after data-contract deserialization, which skips constructors; without it
        /// _connector would be null, and the new ZConnector replaces rather than restores any saved
        /// state.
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
                // Recomputed on every read, passing "LoadBlockType" with switchgear, wiring and
                // load but not the connector.
                FunctionalBunchTypeEnumeration type = FunctionalBlockTypeHelper.Instance.GetFunctionalType("LoadBlockType",new NetComponent[] { this.Switchgear, this.Wiring,this.Load });
                return type;
            }
        }

        public override IEnumerable<NetComponent> Components
        {
            get
            {
                // Fresh list on each call, ordered switchgear, wiring, connector, load; edits to
                // it never reach the bunch's fields.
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
            // The as cast yields null whenever a part's Transpose returns a type outside that
            // part's component family.
            _switchgear = _switchgear.Transpose(comp) as ProtectionComponent;
            _wiring = _wiring.Transpose(comp) as WiringComponent;
            _load = _load.Transpose(comp) as LoadComponent;
            _connector = _connector.Transpose(comp) as ConnectorComponent;
        }

        public override void Transpose(List<NetComponent> comps)
        {
            // Each comp is applied in list order to every part, so later comps see the parts
            // produced by earlier ones; an empty list leaves the bunch unchanged.
            foreach (NetComponent comp in comps)
            {
                this.Transpose(comp);
            }
        }


        public override double GetLoad()
        {
            NetSocket socket = _load as NetSocket;
            // Expects Load to be a NetSocket; Pr text such as "3 kW" has its suffix removed and
            // parses as 3 under the current culture.
            double pr = Convert.ToDouble(socket.Pr.Replace(" kW", ""));
            return pr;
        }

        public override double GetPowerFactor()
        {
            NetSocket socket = _load as NetSocket;
            double pfrated = Convert.ToDouble(socket.CosPhiRated.Replace("P.F.: ", ""));
            return pfrated;
        }
        #endregion
    }
}
