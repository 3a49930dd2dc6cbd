/*
 * Groups a motor feeder as a circuit breaker, a cable, a connector and an asynchronous motor. The
 * constructor creates these four, and Transpose overwrites them when the factory builds the bunch
 * from a component list. Switchgear, Wiring and Load are data members, but the connector is not,
 * so OnDeserialized recreates it. BlockType, Components, GetLoad and GetPowerFactor all read the
 * same four fields, so Transpose must leave them set before those members are used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContract]
    public class AsynchronousMotorLoadBunch : LoadBunch
    {
        public AsynchronousMotorLoadBunch()
        {
            Switchgear = new NetCircuitBreaker();
            Wiring = new NetCable();
            Load = new NetAsynchronousMotor();
            _connector = new ZConnector();
        }

        /// <summary>
        /// Runs after deserialization. The connector is not a data member, so without this it would
        /// stay null: Transpose would throw on it and Components would return a null entry.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_connector == null)
                _connector = new ZConnector();
        }

        private ProtectionComponent _switchgear = null;
        [DataMember]
        public ProtectionComponent Switchgear { get { return _switchgear; } set { _switchgear = value; } }

        private WiringComponent _wiring = null;
        [DataMember]
        public WiringComponent Wiring { get { return _wiring; } set { _wiring = value; } }


        private LoadComponent _load = null;
        [DataMember]
        public LoadComponent Load { get { return _load; } set { _load = value; } }

        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                // The connector is left out of the type lookup, so only switchgear, wiring and
                // load decide the type under the LoadBlockType key.
                FunctionalBunchTypeEnumeration type = FunctionalBlockTypeHelper.Instance.GetFunctionalType("LoadBlockType",
                    new NetComponent[] { Switchgear, Wiring, Load });
                return type;
            }
        }

        public override IEnumerable<NetComponent> Components
        {
            get
            {
                // Callers get the connector between wiring and load here, although BlockType omits
                // it.
                List<NetComponent> comps = new List<NetComponent>();
                comps.Add(_switchgear);
                comps.Add(_wiring);
                comps.Add(_connector);
                comps.Add(_load);
                return comps;
            }
        }

        private ConnectorComponent _connector = null;
        public override ConnectorComponent Connector
        {
            get
            {
                return _connector;
            }
        }

        public override void Transpose(NetComponent comp)
        {
            // Each field is replaced by what its own Transpose returns; the as cast turns a result
            // of another type into null.
            _switchgear = _switchgear.Transpose(comp) as ProtectionComponent;
            _wiring = _wiring.Transpose(comp) as WiringComponent;
            _load = _load.Transpose(comp) as LoadComponent;
            _connector = _connector.Transpose(comp) as ConnectorComponent;
        }

        public override void Transpose(List<NetComponent> comps)
        {
            foreach (NetComponent comp in comps)
            {
                Transpose(comp);
            }
        }

        public override double GetLoad()
        {
            NetAsynchronousMotor motor = _load as NetAsynchronousMotor;
            // Strips the " kW" suffix and parses with the current culture, so "7.5 kW" gives 7.5.
            // If Load is not a NetAsynchronousMotor, motor is null and reading Pr throws.
            double dblPr = Convert.ToDouble(motor.Pr.Replace(" kW", ""));
            return dblPr;
        }

        public override double GetPowerFactor()
        {
            NetAsynchronousMotor motor = _load as NetAsynchronousMotor;
            double dblPr = Convert.ToDouble(motor.CosPhiRated.Replace("P.F.: ", ""));
            return dblPr;
        }
    }
}
