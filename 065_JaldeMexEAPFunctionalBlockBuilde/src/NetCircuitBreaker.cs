/*
 * Stores the settings and results of one circuit breaker as a serializable set of string
 * properties. Each property carries an EcodialProperty attribute whose Display flags and
 * ConfigXmlID link it to columns and configuration entries handled elsewhere. Almost every
 * property simply reads and writes its own private field, with no validation or conversion, so any
 * string, null included, is stored as given. The only logic, UpdateEarthingArrangementFromSea,
 * turns the Sea text into the inherited SystemEarthingArrangement enum value, so Sea must be set
 * first. Fields marked OptionalField may be missing from older serialized data and then come back
 * as their type default instead of their initializer.
 */
using System;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Serializable, so a formatter writes every instance field, the initialized ones further down
    /// included. Apart from the Code override and UpdateEarthingArrangementFromSea, the members
    /// declared here only store values.
    /// </summary>
    [Serializable]
    public class NetCircuitBreaker : ProtectionComponent, IManualControllable
    {
        #region Fields

        /// <summary>
        /// These backing fields have no initializer, so on a new instance each one reads as null
        /// until it is set. They also lack OptionalField, so a formatter reading data that is
        /// missing one of them raises a SerializationException instead of leaving a default.
        /// </summary>
        string _type;
        string _ideltan;
        string _deltaT;
        string _ctcDesignation;
        string _ctcCoord;
        string _pole;
        string _cbin;
        string _icu;
        string _icn;
        string _curve;
        string _isd;
        string _tsd;
        string _ir;
        string _tr;
        string _li;
        string _sea;
        /// <summary>
        /// Separate from _type, although both back properties whose ConfigXmlIDs end in
        /// StandardTypeOf. Writing one leaves the other unchanged.
        /// </summary>
        string _standardTypeOf;
        string _ti;
        string _range;
        string _rating;
        string _capacity;
        string _longTime;
        string _longTimeDelay;
        string _shortTime;
        string _shortTimeDelay;
        string _tripUnitRating;
        string _breakerDesignation;
        /// <summary>
        /// _isWithdrawable, _isCascading and _isMotorMechanism hold yes/no answers as text, not
        /// bool. Nothing in this class parses them.
        /// </summary>
        string _isWithdrawable;
        string _isCascading;
        string _isMotorMechanism;
        string _overLoadProtection;
        /// <summary>
        /// A string, not a bool. This class never interprets it, so what counts as closed is
        /// decided by whatever code reads the EC.CMP.ATT.IsClosed value.
        /// </summary>
        string _isClosed;
        /// <summary>
        /// Kept as text with no unit or parsing here, even though its attribute marks it as an
        /// Engine value.
        /// </summary>
        string _distanceFromOrigin;

        /// <summary>
        /// With OptionalField, data written without this field still deserializes. Voltage then
        /// reads 0, the int default, which looks the same as a real 0.
        /// </summary>
        [OptionalField]
        int _voltage;

        #endregion

        #region Properties

        #region Properties : DPS

        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CMP.ATT.ComponentChangeChoice")]
        public string ComponentChoice
        {
            // Backed by _componentChoice, declared in the RCD region and initialized to an empty
            // string. Unlike the fields in the first block, it is not null on a new instance.
            get { return _componentChoice; }
            set { _componentChoice = value; }
        }

        /// <summary>
        /// Source : EC.SWG.ATT.StandardTypeOf
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.StandardTypeOf")]
        public string StandardTypeOf
        {
            get { return _standardTypeOf; }
            set { _standardTypeOf = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.StandardTypeOf")]
        public string Type
        {
            // Type stores into _type, while StandardTypeOf stores into _standardTypeOf under a
            // different ConfigXmlID. The two values are never synchronized.
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Source : EC.IBF.ATT.GlobalWantOverloadProtection
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.IBF.ATT.GlobalWantOverloadProtection")]
        public string GlobalWantOverloadProtection
        {
            // The property name and its field differ: GlobalWantOverloadProtection reads and
            // writes _overLoadProtection.
            get { return _overLoadProtection; }
            set { _overLoadProtection = value; }
        }

        /// <summary>
        /// Source : Engine Calculations
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CBR.ATT.DistanceFromOrigin")]
        public string DistanceFromOrigin
        {
            get { return _distanceFromOrigin; }
            set { _distanceFromOrigin = value; }
        }

        /// <summary>
        /// Source : Engine Calculations and DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Polarity")]
        public string Polarity
        {
            // Polarity uses _polarity, which starts empty, while Pole uses _pole, which is null
            // until set. They map to different ConfigXmlIDs and hold independent values.
            get { return _polarity; }
            set { _polarity = value; }
        }

        /// <summary>
        /// Source : EC.CMP.ATT.IsClosed
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CMP.ATT.IsClosed")]
        public string IsClosed
        {
            get { return _isClosed; }
            set { _isClosed = value; }
        }

        /// <summary>
        /// Source : EC.SWG.ATT.IsWithdrawable
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.SWG.ATT.IsWithdrawable")]
        public string IsWithdrawable
        {
            get { return _isWithdrawable; }
            set { _isWithdrawable = value; }
        }

        /// <summary>
        /// Source : EC.CBR.ATT.IsFiliationAsked
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBR.ATT.IsFiliationAsked")]
        public string IsCascading
        {
            // Bound to the ID EC.CBR.ATT.IsFiliationAsked even though the property is named
            // IsCascading. When tracing where the value comes from, search by the ID.
            get { return _isCascading; }
            set { _isCascading = value; }
        }

        /// <summary>
        /// Source : EC.IBF.ATT.MotorMechanismRequired
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.IBF.ATT.MotorMechanismRequired")]
        public string IsMotorMechanism
        {
            get { return _isMotorMechanism; }
            set { _isMotorMechanism = value; }
        }

        /// <summary>
        /// Source : SDS and Engine Calculations
        /// </summary>
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult,
            ConfigXmlID = "EC.CMP.ATT.SystemEarthingArrangement", AbstrainConcat = true)]
        public string Sea
        {
            // The only input to UpdateEarthingArrangementFromSea. Setting Sea does not change
            // SystemEarthingArrangement, so that method has to be called after each change for the
            // two to agree. It is also the only property here whose attribute sets AbstrainConcat.
            get { return _sea; }
            set { _sea = value; }
        }

        /// <summary>
        /// Source Engine Calculations and DPS
        /// </summary>
        [EcodialProperty
            (Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult,
            ConfigXmlID = "EC.SWG.ATT.ISizePhaseUser")]
        public string ISizePhaseUser
        {
            // ISizePhaseUser is backed by _ib, which starts as an empty string. The property and
            // field names do not match.
            get { return _ib; }
            set { _ib = value; }
        }

        /// <summary>
        /// Source : Engine Calculations and RCD Module
        /// </summary>
        /// 
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.HasRCD")]
        public string HasRcd { get { return _hasRcd; } set { _hasRcd = value; } }

        /// <summary>
        /// Source: Calculation
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Ideltan
        {
            // Ideltan, DeltaT, CtcDesignation, CtcCoord, Cbin, Isd, Tsd, Ir and Tr carry only a
            // Display flag and no ConfigXmlID, so nothing ties them to a configuration entry.
            get { return _ideltan; }
            set { _ideltan = value; }
        }

        /// <summary>
        /// Source: Calculation
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string DeltaT
        {
            get { return _deltaT; }
            set { _deltaT = value; }
        }

        /// <summary>
        /// Source: Calculation
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string CtcDesignation
        {
            get { return _ctcDesignation; }
            set { _ctcDesignation = value; }
        }

        /// <summary>
        /// Source: Calculation
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string CtcCoord
        {
            get { return _ctcCoord; }
            set { _ctcCoord = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.Polarity")]
        public string Pole
        {
            // Stored in _pole. It is independent of Polarity and of the RCD PolesCount value,
            // which lives in _rcdPoles.
            get { return _pole; }
            set { _pole = value; }
        }

        /// <summary>
        /// Source : Calculation based on DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Cbin
        {
            get { return _cbin; }
            set { _cbin = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution, ConfigXmlID = "EC.IBF.ATT.Icu")]
        public string Icu
        {
            // Icu and Icn show only in the Solution display but, unlike the other Solution-only
            // properties, still carry a ConfigXmlID.
            get { return _icu; }
            set { _icu = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution, ConfigXmlID = "EC.IBF.ATT.Icn")]
        public string Icn
        {
            get { return _icn; }
            set { _icn = value; }
        }

        /// <summary>
        /// Source :DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.ProtectionDescription")]
        public string Curve
        {
            get { return _curve; }
            set { _curve = value; }
        }

        /// <summary>
        /// Source: DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Isd
        {
            get { return _isd; }
            set { _isd = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Tsd
        {
            get { return _tsd; }
            set { _tsd = value; }
        }

        /// <summary>
        /// Source : Calculation
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ikmax
        {
            // Ikmax, Ikmin and Ief use CalcResult only and are backed by fields initialized to
            // empty strings in the RCD region, so they read "" rather than null before any
            // calculation fills them.
            get { return _ikmax; }
            set { _ikmax = value; }
        }

        /// <summary>
        /// Source : Calculation
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ikmin
        {
            get { return _ikmin; }
            set { _ikmin = value; }
        }

        /// <summary>
        /// Source : Calculation
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ief
        {
            get { return _ief; }
            set { _ief = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Ir
        {
            get { return _ir; }
            set { _ir = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Tr
        {
            get { return _tr; }
            set { _tr = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.Ii")]
        public string Li
        {
            // Li reads and writes _li and is linked to the ID ES.DPS.CB.Ii. The property name and
            // the ID do not match.
            get { return _li; }
            set { _li = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.Ti")]
        public string Ti
        {
            get { return _ti; }
            set { _ti = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.RangeName")]
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.BreakerDescription")]
        public string BreakerDesignation
        {
            get { return _breakerDesignation; }
            set { _breakerDesignation = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.BreakerRating")]
        public string Rating
        {
            // Rating, Capacity and the trip settings that follow are stored as text exactly as
            // received. Any numeric comparison has to parse them first.
            get { return _rating; }
            set { _rating = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.BreakingCapacity")]
        public string Capacity
        {
            get { return _capacity; }
            set { _capacity = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.ILr")]
        public string LongTime
        {
            // LongTime, LongTimeDelay, ShortTime and ShortTimeDelay each have their own field.
            // They are not linked to Ir, Tr, Isd or Tsd, so setting one group does not update the
            // other.
            get { return _longTime; }
            set { _longTime = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.TLr")]
        public string LongTimeDelay
        {
            get { return _longTimeDelay; }
            set { _longTimeDelay = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.ICr")]
        public string ShortTime
        {
            get { return _shortTime; }
            set { _shortTime = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.TCr")]
        public string ShortTimeDelay
        {
            get { return _shortTimeDelay; }
            set { _shortTimeDelay = value; }
        }

        /// <summary>
        /// Source : DPS
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CB.ProtectionRating")]
        public string TripUnitRating
        {
            get { return _tripUnitRating; }
            set { _tripUnitRating = value; }
        }

        #endregion

        #region Properties : From Base class

        /// <summary>
        /// Source: Network File
        /// </summary>
        public override string Code
        {
            // Returns the fixed text "QA" on every call. There is no setter, so no instance can
            // carry a different code.
            get { return "QA"; }
        }

        #endregion

        #region Properties : CBR Manually

        /// <summary>
        /// The lock flag is the text "False" rather than a bool, so readers must compare strings.
        /// Unlike _isRcdSolutionLocked, it is not OptionalField, so it must be present in
        /// serialized data.
        /// </summary>
        string _isSolutionLocked = "False";
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string IsSolutionLocked
        {
            get { return _isSolutionLocked; }
            set { _isSolutionLocked = value; }
        }

        #endregion


        #endregion

        #region Constructor

        /// <summary>
        /// The body is empty. Field initializers run before it, which sets the "False" lock flags
        /// and the empty strings, while fields without initializers stay null and _voltage stays 0.
        /// </summary>
        public NetCircuitBreaker()
        {

        }

        #endregion

        #region Methods : UpdateEarthingArrangementFromSea()
        /// <summary>
        /// Overrides the base method to take the arrangement from Sea. If parsing throws,
        /// SystemEarthingArrangement keeps its previous value because the assignment never runs.
        /// </summary>
        public override void UpdateEarthingArrangementFromSea()
        {
            // Removes every hyphen from Sea and parses what remains as a
            // SystemEarthingArrangementEnumeration member name; for example, "A-B-C" becomes
            // "ABC". This Enum.Parse overload is case-sensitive. Empty or unknown text throws
            // ArgumentException, a numeric string parses as the underlying value, and a null Sea
            // throws NullReferenceException at Replace before parsing starts.
            SystemEarthingArrangement = (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration),
                                                            Sea.Replace("-", ""));
        }
        #endregion

        #region Properties : Network.xml

        ///<summary>
        ///Source: Network File , used for UI
        ///</summary>
        [EcodialProperty(Display = ColumnDisplayFlag.None)]
        public int Voltage
        {
            // Has Display None and no ConfigXmlID, so the attribute does not link it to any
            // configuration entry.
            get { return _voltage; }
            set { _voltage = value; }
        }

        #endregion

        #region Properties : RCD

        /// <summary>
        /// These start as empty strings, not null. They are not OptionalField, so a new instance
        /// returns "" from HasRcd, ComponentChoice, ISizePhaseUser, Ikmax, Ikmin and Ief.
        /// </summary>
        string _hasRcd = "";
        string _componentChoice = "";
        string _ib = "";
        string _ikmax = "";
        string _ikmin = "";
        string _ief = "";

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string HasProtectionAgainstFire
        {
            // Backed by an OptionalField field. After deserializing data that lacks it, the value
            // is null, not the "" a new instance has.
            get { return _hasProtectionAgainstFire; }
            set { _hasProtectionAgainstFire = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.EarthLeakageImplementation")]
        public string EarthLeakageImplementation
        {
            // EarthLeakageImplementation and EarthLeakageClass use their own fields. They are
            // separate from Implementation and Class below, which store the RCD solution values.
            get { return _earthLeakageImplementation; }
            set { _earthLeakageImplementation = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.EarthLeakageClass")]
        public string EarthLeakageClass
        {
            get { return _earthLeakageClass; }
            set { _earthLeakageClass = value; }
        }

        /// <summary>
        /// When serialized data lacks this field, formatters skip initializers and leave it null. A
        /// check for the exact text "False" then fails, unlike on a freshly constructed object.
        /// </summary>
        [OptionalField]
        string _isRcdSolutionLocked = "False";
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string IsRcdSolutionLocked
        {
            get { return _isRcdSolutionLocked; }
            set { _isRcdSolutionLocked = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution)]
        public string Implementation
        {
            // Implementation maps to _rcdImplementation and Class maps to _rcdClass. They have no
            // ConfigXmlID, unlike the earth-leakage pair above.
            get { return _rcdImplementation; }
            set { _rcdImplementation = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution)]
        public string Class
        {
            get { return _rcdClass; }
            set { _rcdClass = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "RCD.MAN.ATT.Designation")]
        public string RcdDesignation
        {
            // RcdDesignation and RcdRating are the only RCD solution values tied to RCD.MAN IDs.
            // They are separate from BreakerDesignation and Rating.
            get { return _rcdDesignation; }
            set { _rcdDesignation = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "RCD.MAN.ATT.Rating")]
        public string RcdRating
        {
            get { return _rcdRating; }
            set { _rcdRating = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution)]
        public string PolesCount
        {
            // PolesCount reads _rcdPoles, a third pole-related value next to Pole and Polarity,
            // with no link to either.
            get { return _rcdPoles; }
            set { _rcdPoles = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string SensivityMode
        {
            // SensivityMode and Sensivities map to _rcdTypeOfSensitivity and _rcdSensitivity. Only
            // Sensivities also appears in the Solution display.
            get { return _rcdTypeOfSensitivity; }
            set { _rcdTypeOfSensitivity = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution)]
        public string Sensivities
        {
            get { return _rcdSensitivity; }
            set { _rcdSensitivity = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string TempoMode
        {
            // TempoMode and Tempos map to _rcdTypeOfTimedelay and _rcdTimedelay. Both show in the
            // Data display only.
            get { return _rcdTypeOfTimedelay; }
            set { _rcdTypeOfTimedelay = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string Tempos
        {
            get { return _rcdTimedelay; }
            set { _rcdTimedelay = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.HasUpstreamProtection")]
        public string HasUpstreamProtection
        {
            // HasUpstreamProtection and UpstreamProtectionImplementation are separate strings.
            // Nothing here enforces that an implementation is set only when upstream protection is
            // present.
            get { return _hasUpstreamProtection; }
            set { _hasUpstreamProtection = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.UpstreamProtectionImplementation")]
        public string UpstreamProtectionImplementation
        {
            get { return _upstreamProtectionImplementation; }
            set { _upstreamProtectionImplementation = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.RTH.ATT.TripClass")]
        public string TripClass
        {
            // TripClass takes its ID from the EC.RTH attribute group, unlike the EC.SWG IDs around
            // it. Its value is stored without checking.
            get { return _tripClass; }
            set { _tripClass = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.HasContactor")]
        public string HasContactor
        {
            // HasContactor, CoordinationTypeOf and ContactorImplementation are independent
            // strings. Setting HasContactor does not clear or fill the other two.
            get { return _hasContactor; }
            set { _hasContactor = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.ASMFB.ATT.CoordinationTypeOf")]
        public string CoordinationTypeOf
        {
            get { return _coordinationTypeOf; }
            set { _coordinationTypeOf = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.ContactorImplementation")]
        public string ContactorImplementation
        {
            get { return _contactorImplementation; }
            set { _contactorImplementation = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.ASMFB.ATT.Reversing")]
        public string IsReversing
        {
            // IsReversing reads and writes _reversing. The property and field names differ.
            get { return _reversing; }
            set { _reversing = value; }
        }


        /// <summary>
        /// Not OptionalField but initialized to empty, so Polarity reads "" on a new instance and
        /// must exist in serialized data.
        /// </summary>
        string _polarity = string.Empty;

        /// <summary>
        /// Each OptionalField field below starts as string.Empty on a new instance. When
        /// deserialized from data that lacks it, it is null instead, so code reading these
        /// properties has to handle both.
        /// </summary>
        [OptionalField]
        string _hasProtectionAgainstFire = string.Empty;

        [OptionalField]
        string _earthLeakageImplementation = string.Empty;

        [OptionalField]
        string _earthLeakageClass = string.Empty;

        [OptionalField]
        string _rcdImplementation = string.Empty;

        [OptionalField]
        string _rcdClass = string.Empty;

        [OptionalField]
        string _rcdDesignation = string.Empty;

        [OptionalField]
        string _rcdRating = string.Empty;

        [OptionalField]
        string _rcdPoles = string.Empty;

        [OptionalField]
        string _rcdTypeOfSensitivity = string.Empty;

        [OptionalField]
        string _rcdSensitivity = string.Empty;

        [OptionalField]
        string _rcdTypeOfTimedelay = string.Empty;

        [OptionalField]
        string _rcdTimedelay = string.Empty;

        [OptionalField]
        string _hasUpstreamProtection = string.Empty;

        [OptionalField]
        string _upstreamProtectionImplementation = string.Empty;

        [OptionalField]
        string _tripClass = string.Empty;

        [OptionalField]
        string _hasContactor = string.Empty;

        [OptionalField]
        string _coordinationTypeOf = string.Empty;

        [OptionalField]
        string _contactorImplementation = string.Empty;

        [OptionalField]
        string _reversing = string.Empty;

        #endregion

    }
}
