/*
 * Holds network-wide settings split into small data contracts for BTS, cables, the electrical
 * network, fuse combination units, loads, surge protection and switchgear. In every class the
 * DataMember attribute sits on the private field, so the serialized member name is the field name,
 * such as _frequency, and renaming a field changes the stored data. The public properties only
 * wrap the fields; some carry EcodialProperty Engine and Data flags and others carry none. Numeric
 * and boolean fields start at zero or false, and strings start empty.
 */
using System;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Neither property carries EcodialProperty, unlike those in CablesParameters.
    /// </summary>
    [DataContract]
    public class BTSParameters
    {
        /// <summary>
        /// Deserialization of a data contract skips field initializers, so a member missing from
        /// the stored data keeps the type default; for doubles that is 0, the same as the
        /// initializer.
        /// </summary>
        [DataMember]
        private double _btsAirAmbientTemperature = 0;
        public double BtsAirAmbientTemperature { get { return _btsAirAmbientTemperature; } set { _btsAirAmbientTemperature = value; } }

        [DataMember]
        private double _btsMaxDeltaU = 0;
        public double BtsMaxDeltaU { get { return _btsMaxDeltaU; } set { _btsMaxDeltaU = value; } }
    }
 
    [DataContract]
    public class CablesParameters
    {
        [DataMember]
        private double _cablesMaxCsaRequested = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public double CablesMaxCsaRequested { get { return _cablesMaxCsaRequested; } set { _cablesMaxCsaRequested = value; } }

        /// <summary>
        /// A missing string member deserializes to null, not String.Empty, because the initializer
        /// does not run on that path.
        /// </summary>
        [DataMember]
        private String _cablesNeutralPhaseCsaRequested = String.Empty;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public String CablesNeutralPhaseCsaRequested { get { return _cablesNeutralPhaseCsaRequested; } set { _cablesNeutralPhaseCsaRequested = value; } }

        [DataMember]
        private double _cablesAirAmbientTemperature = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public double CablesAirAmbientTemperature { get { return _cablesAirAmbientTemperature; } set { _cablesAirAmbientTemperature = value; } }

        [DataMember]
        private double _cablesGroundAmbientTemperature = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public double CablesGroundAmbientTemperature { get { return _cablesGroundAmbientTemperature; } set { _cablesGroundAmbientTemperature = value; } }

        [DataMember]
        private double _cablesMaxDeltaU = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public double CablesMaxDeltaU { get { return _cablesMaxDeltaU; } set { _cablesMaxDeltaU = value; } }

        /// <summary>
        /// The cable settings mix double and String types, and the String ones are kept as text
        /// with no parsing here.
        /// </summary>
        [DataMember]
        private String _cablesDefaultSizingCurrent = String.Empty;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public String CablesDefaultSizingCurrent { get { return _cablesDefaultSizingCurrent; } set { _cablesDefaultSizingCurrent = value; } }
    }
    
    [DataContract]
    public class ElectricalNetworkParameters
    {
        /// <summary>
        /// Frequency is an int, so fractional values cannot be stored; it stays 0 until set.
        /// </summary>
        [DataMember]
        private int _frequency = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public int Frequency { get { return _frequency; } set { _frequency = value; } }

        /// <summary>
        /// This network-wide double is separate from NetCapacitor.TargetCosPhi, which is a string
        /// held per component.
        /// </summary>
        [DataMember]
        private double _targetCosPhi = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public double TargetCosPhi { get { return _targetCosPhi; } set { _targetCosPhi = value; } }

        [DataMember]
        private double _reactivePowerForCompensationThreshold = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public double ReactivePowerForCompensationThreshold { get { return _reactivePowerForCompensationThreshold; } set { _reactivePowerForCompensationThreshold = value; } }
    }

    /// <summary>
    /// Neither property carries EcodialProperty; both are plain serialized values.
    /// </summary>
    [DataContract]
    public class FuseCombinationUnitParameters
    {
        [DataMember]
        private String _fuseTechnology = string.Empty;
        public String FuseTechnology { get { return _fuseTechnology; } set { _fuseTechnology = value; } }

        [DataMember]
        private bool _isFuseSizedAlone = false;
        public bool IsFuseSizedAlone { get { return _isFuseSizedAlone; } set { _isFuseSizedAlone = value; } }
    }

    /// <summary>
    /// Holds separate DeltaU limits for passive loads, sockets, lightings and motors, and nothing
    /// here ties them to CablesMaxDeltaU or BtsMaxDeltaU.
    /// </summary>
    [DataContract]
    public class LoadParameters
    {
        [DataMember]
        private double _passiveLoadsMaxDeltaU = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public double PassiveLoadsMaxDeltaU { get { return _passiveLoadsMaxDeltaU; } set { _passiveLoadsMaxDeltaU = value; } }

        /// <summary>
        /// The serialized name is the field name _sockectsMaxDeltaU, so a rename would leave data
        /// stored under that name unread.
        /// </summary>
        [DataMember]
        private double _sockectsMaxDeltaU = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public double SockectsMaxDeltaU { get { return _sockectsMaxDeltaU; } set { _sockectsMaxDeltaU = value; } }

        [DataMember]
        private double _lightingsMaxDeltaU = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public double LightingsMaxDeltaU { get { return _lightingsMaxDeltaU; } set { _lightingsMaxDeltaU = value; } }

        [DataMember]
        private double _motorsMaxDeltaU = 0;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public double MotorsMaxDeltaU { get { return _motorsMaxDeltaU; } set { _motorsMaxDeltaU = value; } }
    }
    
    /// <summary>
    /// A single flag, false by default and also false after deserialization when the member is
    /// absent.
    /// </summary>
    [DataContract]
    public class SurgeProtectionParameters
    {
        [DataMember]
        private bool _surgeProtectionIsEnabled = false;
        public bool SurgeProtectionIsEnabled { get { return _surgeProtectionIsEnabled; } set { _surgeProtectionIsEnabled = value; } }
    }

    /// <summary>
    /// Cascading is off by default; this flag carries the Engine and Data display flags.
    /// </summary>
    [DataContract]
    public class SwitchgearParameters
    {
        [DataMember]
        private bool _switchgearIsCascadingAllowed = false;
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data))]
        public bool SwitchgearIsCascadingAllowed { get { return _switchgearIsCascadingAllowed; } set { _switchgearIsCascadingAllowed = value; } }
    }
    
}
