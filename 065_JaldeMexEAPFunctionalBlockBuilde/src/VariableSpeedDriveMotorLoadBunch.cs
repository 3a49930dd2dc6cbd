/*
 * A load bunch that chains a protection device, wiring, a variable-speed drive and a motor load,
 * joined by a ZConnector. The constructor fills each slot with a circuit breaker, cable, drive and
 * asynchronous motor. Only the four properties are DataMembers, so the connector is rebuilt after
 * deserialization. The block type comes from the component types, Transpose swaps components in
 * place, and the load and power factor are parsed from the motor's text values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;
 
  
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContract]
    public class VariableSpeedDriveMotorLoadBunch : LoadBunch
    {

        ProtectionComponent _switchgear = null;
        WiringComponent _wiring = null;
        LoadComponent _load = null;
        ConnectorComponent _connector = null;
        VariableSpeedDriveComponent _variableSpeedDrive = null;

        public VariableSpeedDriveMotorLoadBunch()
        {
            Switchgear = new NetCircuitBreaker();
            Wiring = new NetCable();

            Load = new NetAsynchronousMotor();
            _connector = new ZConnector();
          
            VariableSpeedDrive= new NetVariableSpeedDrive();
        }

        /// <summary>
        /// The data-contract serializer does not run constructors, and _connector is not
        /// serialized. Without this hook, Connector and Components would hold null after loading.
        /// </summary>
        [OnDeserialized]
        private void RestoreConnector(StreamingContext context)
        {
            if (_connector == null)
            {
                _connector = new ZConnector();
            }
        }
        [DataMemberAttribute]
        public ProtectionComponent Switchgear
        {
            get
            {

                return _switchgear;
            }
            set
            {
                _switchgear = value;
            }
        }

        [DataMemberAttribute]
        public WiringComponent Wiring
        {
            get
            {
                return _wiring;
            }
            set
            {
                _wiring = value;
            }
        }

        [DataMemberAttribute]
        public LoadComponent Load
        {
            get
            {
                return _load;
            }
            set
            {
                _load = value;
            }
        }

        [DataMemberAttribute]
        public VariableSpeedDriveComponent VariableSpeedDrive
        {
            get
            {

                return _variableSpeedDrive;
            }
            set
            {
                _variableSpeedDrive = value;
            }
        }

        /// <summary>
        /// The connector is left out of the type name. With the constructor's defaults, the name is
        /// "CBCableVSDMotorLoadBlockType".
        /// </summary>
        public override FunctionalBunchTypeEnumeration BlockType
        {
            get
            {
                FunctionalBunchTypeEnumeration type = FunctionalBlockTypeHelper.Instance.GetFunctionalType("LoadBlockType", Switchgear, Wiring, VariableSpeedDrive, Load);
                return type;
            }
        }

        

        /// <summary>
        /// The list order is switchgear, wiring, drive, connector, load, which places the connector
        /// between the drive and the load.
        /// </summary>
        public override IEnumerable<NetComponent> Components
        {
            get
            {
                List<NetComponent> components = new List<NetComponent>();
                components.Add(_switchgear);
                components.Add(_wiring);
                components.Add(_variableSpeedDrive);
                components.Add(_connector);
                components.Add(_load);
                return components;
            }
        }

      
        public override ConnectorComponent Connector
        {
            get { return _connector; }
        }


        /// <summary>
        /// Each field takes whatever its component's Transpose returns. Because of the as casts, a
        /// result of a different type makes that field null.
        /// </summary>
        public override void Transpose(NetComponent comp)
        {

            _switchgear = _switchgear.Transpose(comp) as ProtectionComponent;
            _wiring = _wiring.Transpose(comp) as WiringComponent;
            _load = _load.Transpose(comp) as LoadComponent;
            _variableSpeedDrive = _variableSpeedDrive.Transpose(comp) as VariableSpeedDriveComponent;
            _connector = _connector.Transpose(comp) as ConnectorComponent;
        }

        /// <summary>
        /// The components are applied in list order, so each call acts on the result of the
        /// previous one.
        /// </summary>
        public override void Transpose(List<NetComponent> comps)
        {
            foreach (NetComponent comp in comps)
            {
                Transpose(comp);
            }
        }


        /// <summary>
        /// Load must be a NetAsynchronousMotor. For example, a Pr of "15 kW" loses " kW" and
        /// becomes 15. The number is parsed with the current culture's format.
        /// </summary>
        public override double GetLoad()
        {

            NetAsynchronousMotor asynchronousMotor = _load as NetAsynchronousMotor;
            double load = Convert.ToDouble(asynchronousMotor.Pr.Replace(" kW", ""));
            return load;
        }

        /// <summary>
        /// For example, a CosPhiRated of "P.F.: 0.85" loses its label and gives 0.85, parsed with
        /// the current culture's format.
        /// </summary>
        public override double GetPowerFactor()
        {
            NetAsynchronousMotor asynchronousMotor = _load as NetAsynchronousMotor;
            double powerFactor = Convert.ToDouble(asynchronousMotor.CosPhiRated.Replace("P.F.: ", ""));
            return powerFactor;
        }

    }
}
