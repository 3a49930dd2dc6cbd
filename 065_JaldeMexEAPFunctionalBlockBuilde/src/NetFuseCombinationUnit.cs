/*
 * Holds the inputs, chosen product details and calculated results of one fuse-based protection
 * component as plain strings, with each public property a bare get/set over its own private field.
 * Every property carries an EcodialProperty attribute whose Display value is built from
 * ColumnDisplayFlag members, and many also give a ConfigXmlID key. No property validates, trims or
 * converts what it stores, so callers must supply text in the form that later readers expect. The
 * only logic is UpdateEarthingArrangementFromSea, which turns the Sea text into the inherited
 * SystemEarthingArrangement enumeration value, so Sea must hold a parsable name before it is
 * called.
 */
using System;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Serializable makes the field values, not the properties, the stored state. The OptionalField
    /// marks below let a stored stream lack those fields. When such a field is missing, no field
    /// initializer runs during deserialization, so it comes back null instead of its "" or "False"
    /// default.
    /// </summary>
    [Serializable()]
    public class NetFuseCombinationUnit : ProtectionComponent
    {
        /// <summary>
        /// Most fields start as empty text, so their getters return "" on a new object. The
        /// exceptions are _sea, _distanceFromOrigin and _capacity, which have no initializer and
        /// read null until they are set.
        /// </summary>
        private string _hasRcd = "";
        private string _sea;
        private string _componentChoice = "";
        /// <summary>
        /// Lock state is kept as text starting as "False", not as a bool. Nothing in this class
        /// parses it. Because the field is optional, a stream that lacks it leaves it null rather
        /// than "False".
        /// </summary>
        [OptionalField]
        private string _isSolutionLocked = "False";
        /// <summary>
        /// _ib backs ISizePhaseUser, and _ikmax, _ikmin and _ief back Ikmax, Ikmin and Ief.
        /// Serialization records these field names, not the property names. Renaming a field
        /// therefore stops older stored data from filling it, even if the property keeps its name.
        /// </summary>
        private string _ib = "";
        private string _ikmax = "";
        private string _ikmin = "";
        private string _ief = "";
        private string _type = "";
        private string _pole = "";
        private string _fuseIn = "";
        private string _standard = "";
        private string _size = "";
        private string _designation = "";
        private string _typeOf = "";
        private string _isFuseSizedAlone = "";
        private string _distanceFromOrigin;
        private string _fuseTechnology = "";
        /// <summary>
        /// From here to the end of the list, every field is marked OptionalField. New stored fields
        /// should be added the same way if streams written without them must still load.
        /// </summary>
        [OptionalField()]
        private string _hasFuseCarrier = "";
        [OptionalField()]
        private string _hasNeutralFuse = "";
        [OptionalField()]
        private string _technology = "";
        [OptionalField()]
        private string _fuseTypeOf = "";
        [OptionalField()]
        private string _fuseSize = "";
        [OptionalField()]
        private string _phaseRating = "";
        [OptionalField()]
        private string _neutralRating = "";
        [OptionalField()]
        private string _fuseCarrierRange = "";
        [OptionalField()]
        private string _fuseCarrierDesignation = "";
        [OptionalField()]
        private string _fuseCarrierPolarity = "";
        [OptionalField()]
        private string _capacity;
        [OptionalField()]
        private string _hasProtectionAgainstFire = string.Empty;
        [OptionalField()]
        private string _earthLeakageImplementation = string.Empty;
        [OptionalField()]
        private string _earthLeakageClass = string.Empty;
        [OptionalField()]
        private string _isRcdSolutionLocked = "False";
        /// <summary>
        /// The _rcd* fields back properties whose names drop the Rcd prefix: Implementation, Class,
        /// PolesCount, SensivityMode, Sensivities, TempoMode and Tempos. Only RcdDesignation and
        /// RcdRating keep it. When you rename either side, keep these pairings.
        /// </summary>
        [OptionalField()]
        private string _rcdImplementation = string.Empty;
        [OptionalField()]
        private string _rcdClass = string.Empty;
        [OptionalField()]
        private string _rcdDesignation = string.Empty;
        [OptionalField()]
        private string _rcdRating = string.Empty;
        [OptionalField()]
        private string _rcdPoles = string.Empty;
        [OptionalField()]
        private string _rcdTypeOfSensitivity = string.Empty;
        [OptionalField()]
        private string _rcdSensitivity = string.Empty;
        [OptionalField()]
        private string _rcdTypeOfTimedelay = string.Empty;
        [OptionalField()]
        private string _rcdTimedelay = string.Empty;
        [OptionalField()]
        private string _hasUpstreamProtection = string.Empty;
        [OptionalField()]
        private string _upstreamProtectionImplementation = string.Empty;
        [OptionalField()]
        private string _tripClass = string.Empty;
        [OptionalField()]
        private string _hasContactor = string.Empty;
        [OptionalField()]
        private string _coordinationTypeOf = string.Empty;
        [OptionalField()]
        private string _contactorImplementation = string.Empty;
        [OptionalField()]
        private string _reversing = string.Empty;

        /// <summary>
        /// Display is a bitwise OR of ColumnDisplayFlag values, so one property can sit under
        /// several flags at once. Here HasRcd carries both Data and Engine, and ConfigXmlID
        /// attaches a fixed text key to it.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.HasRCD")]
        public string HasRcd
        {
            get { return _hasRcd; }
            set { _hasRcd = value; }
        }

        /// <summary>
        /// The getter and setter use _ib, not a field named after the property. Code that looks for
        /// a matching field name will not find one here.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.ISizePhaseUser")]
        public string ISizePhaseUser
        {
            get { return _ib; }
            set { _ib = value; }
        }

        /// <summary>
        /// Sea is the only input to UpdateEarthingArrangementFromSea. It starts as null, so it must
        /// be set before that method runs or the Replace call fails.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult, ConfigXmlID = "EC.CMP.ATT.SystemEarthingArrangement", AbstrainConcat=true)]
        public string Sea
        {
            get { return _sea; }
            set { _sea = value; }
        }
        /// <summary>
        /// Type has Display set to ColumnDisplayFlag.None and uses the same ConfigXmlID as TypeOf
        /// below. The two keep separate fields (_type and _typeOf), so setting one leaves the other
        /// unchanged.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.None, ConfigXmlID = "EC.FCU.ATT.TypeOf")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Solution, ConfigXmlID = "EC.SWG.ATT.InterruptedPoles")]
        public string Pole
        {
            get { return _pole; }
            set { _pole = value; }
        }

        /// <summary>
        /// FuseIn, Standard, Designation and Size carry only the Solution flag and no ConfigXmlID.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string FuseIn
        {
            get { return _fuseIn; }
            set { _fuseIn = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Standard
        {
            get { return _standard; }
            set { _standard = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Designation
        {
            get { return _designation; }
            set { _designation = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// This shares its ConfigXmlID with Type but stores into _typeOf. Any value written through
        /// Type is not visible here.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.FCU.ATT.TypeOf")]
        public string TypeOf
        {
            get { return _typeOf; }
            set { _typeOf = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.FCU.ATT.IsFuseSizedAlone")]
        public string IsFuseSizedAlone
        {
            get { return _isFuseSizedAlone; }
            set { _isFuseSizedAlone = value; }
        }

        /// <summary>
        /// DistanceFromOrigin has no field initializer, so it reads null rather than "" until a
        /// value is assigned.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.FCU.ATT.DistanceFromOrigin")]
        public string DistanceFromOrigin
        {
            get { return _distanceFromOrigin; }
            set { _distanceFromOrigin = value; }
        }

        /// <summary>
        /// FuseTechnology (_fuseTechnology) and Technology (_technology) are separate fields with
        /// different ConfigXmlID keys. Updating one does not update the other.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.FCU.ATT.FuseTechnology")]
        public string FuseTechnology
        {
            get { return _fuseTechnology; }
            set { _fuseTechnology = value; }
        }

        /// <summary>
        /// Ikmax, Ikmin and Ief carry only the CalcResult flag and no ConfigXmlID. They are held as
        /// text like every other value in this class.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ikmax
        {
            get { return _ikmax; }
            set { _ikmax = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ikmin
        {
            get { return _ikmin; }
            set { _ikmin = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ief
        {
            get { return _ief; }
            set { _ief = value; }
        }

        /// <summary>
        /// Code is read-only and always returns "QA". It has no backing field, so it is neither
        /// stored by serialization nor settable.
        /// </summary>
        public override string Code
        {
            get { return "QA"; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CMP.ATT.ComponentChangeChoice")]
        public string ComponentChoice
        {
            get { return _componentChoice; }
            set { _componentChoice = value; }
        }

        /// <summary>
        /// IsSolutionLocked returns the raw "False" text by default. Any comparison against it must
        /// match that exact spelling, since nothing here turns it into a bool.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string IsSolutionLocked
        {
            get { return _isSolutionLocked; }
            set { _isSolutionLocked = value; }
        }

        /// <summary>
        /// HasFuseCarrier through Capacity all combine the Data and Solution flags, and each maps
        /// to its own ConfigXmlID.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.Fuse.HasFuseCarrier")]
        public string HasFuseCarrier
        {
            get { return _hasFuseCarrier; }
            set { _hasFuseCarrier = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "FCU.MAN.ATT.HasNeutralFuse")]
        public string HasNeutralFuse
        {
            get { return _hasNeutralFuse; }
            set { _hasNeutralFuse = value; }
        }

        /// <summary>
        /// Technology stores into _technology, which is independent of FuseTechnology's
        /// _fuseTechnology even though both names describe a technology.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.Fuse.FuseTechnology")]
        public string Technology
        {
            get { return _technology; }
            set { _technology = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.Fuse.FuseType")]
        public string FuseTypeOf
        {
            get { return _fuseTypeOf; }
            set { _fuseTypeOf = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.Fuse.FuseSize")]
        public string FuseSize
        {
            get { return _fuseSize; }
            set { _fuseSize = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.Fuse.PhaseRating")]
        public string PhaseRating
        {
            get { return _phaseRating; }
            set { _phaseRating = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.Fuse.NeutralRating")]
        public string NeutralRating
        {
            get { return _neutralRating; }
            set { _neutralRating = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.Fuse.RangeName")]
        public string FuseCarrierRange
        {
            get { return _fuseCarrierRange; }
            set { _fuseCarrierRange = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.Fuse.FuseCarrierDesignation")]
        public string FuseCarrierDesignation
        {
            get { return _fuseCarrierDesignation; }
            set { _fuseCarrierDesignation = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.Fuse.Polarity")]
        public string FuseCarrierPolarity
        {
            get { return _fuseCarrierPolarity; }
            set { _fuseCarrierPolarity = value; }
        }

        /// <summary>
        /// Capacity's field has no initializer and is optional. It reads null both on a new object
        /// and after loading a stream that lacks it.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.Fuse.PhaseBreakingCapacity")]
        public string Capacity
        {
            get { return _capacity; }
            set { _capacity = value; }
        }

        /// <summary>
        /// HasProtectionAgainstFire carries only the Data flag and no ConfigXmlID.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string HasProtectionAgainstFire
        {
            get { return _hasProtectionAgainstFire; }
            set { _hasProtectionAgainstFire = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.EarthLeakageImplementation")]
        public string EarthLeakageImplementation
        {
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
        /// IsRcdSolutionLocked behaves like IsSolutionLocked: it is text defaulting to "False", and
        /// a stored stream without it loads null.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string IsRcdSolutionLocked
        {
            get { return _isRcdSolutionLocked; }
            set { _isRcdSolutionLocked = value; }
        }

        /// <summary>
        /// Implementation and Class read and write _rcdImplementation and _rcdClass, despite names
        /// that do not mention Rcd.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution)]
        public string Implementation
        {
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
            get { return _rcdDesignation; }
            set { _rcdDesignation = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "RCD.MAN.ATT.Rating")]
        public string RcdRating
        {
            get { return _rcdRating; }
            set { _rcdRating = value; }
        }

        /// <summary>
        /// PolesCount stores _rcdPoles as text. No numeric conversion or range check happens here.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution)]
        public string PolesCount
        {
            get { return _rcdPoles; }
            set { _rcdPoles = value; }
        }

        /// <summary>
        /// SensivityMode, TempoMode and Tempos carry only the Data flag. Sensivities also carries
        /// Solution. None of the four has a ConfigXmlID.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string SensivityMode
        {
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
            get { return _rcdTypeOfTimedelay; }
            set { _rcdTypeOfTimedelay = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string Tempos
        {
            get { return _rcdTimedelay; }
            set { _rcdTimedelay = value; }
        }

        /// <summary>
        /// The upstream-protection, trip-class, contactor, coordination and reversing properties
        /// from here down all combine the Data and Engine flags with their own ConfigXmlID keys.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.HasUpstreamProtection")]
        public string HasUpstreamProtection
        {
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
            get { return _tripClass; }
            set { _tripClass = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.HasContactor")]
        public string HasContactor
        {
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

        /// <summary>
        /// IsReversing stores into _reversing. The property name and the field name differ.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.ASMFB.ATT.Reversing")]
        public string IsReversing
        {
            get { return _reversing; }
            set { _reversing = value; }
        }

        /// <summary>
        /// Overrides a base member and writes the inherited SystemEarthingArrangement from Sea. It
        /// returns nothing, and any parse failure propagates to the caller.
        /// </summary>
        public override void UpdateEarthingArrangementFromSea()
        {
            // Hyphens are removed before Enum.Parse, so "TN-C-S" is looked up as "TNCS". The
            // two-argument Enum.Parse is case-sensitive and throws ArgumentException for an empty
            // string or an unknown name. A null Sea throws NullReferenceException at Replace. A
            // numeric string is accepted as the underlying value.
            SystemEarthingArrangement = (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), Sea.Replace("-", ""));
        }
    }
}
