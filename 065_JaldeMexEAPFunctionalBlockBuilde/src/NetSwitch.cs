/*
 * Stores the switch and RCD settings of a switchgear component as text properties on a
 * serializable object, with no logic beyond get and set. The fields fall into base settings,
 * switch selection settings and RCD settings, and the last two groups are marked OptionalField so
 * that serialized data lacking them can still be read. Each property's attribute picks its display
 * columns and, where given, its configuration key; several RCD properties are exposed under names
 * that differ from their backing fields. IsSolutionLocked and IsRcdSolutionLocked are separate
 * text flags, each starting as "False".
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;
using System.Diagnostics;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetSwitch : SwitchgearComponent, IManualControllable
    {
        /// <summary>
        /// Has no initializer, so Designation returns null until it is set; every other string
        /// field here starts empty or "False".
        /// </summary>
        private string _designation;
        private string _protectionType = "";
        private string _hasRcd = "";
        private string _sea = "";
        private string _cbin = string.Empty;
        private string _ib = "";
        /// <summary>
        /// Lock flag for the switch solution, kept as text; the RCD part has its own flag further
        /// down.
        /// </summary>
        private string _isSolutionLocked = "False";

        //LV Switchboard [Switch Contactor]
        [OptionalField]
        private string _range = "";
        /// <summary>
        /// OptionalField on this and the fields below lets formatter-based deserialization accept
        /// streams without them; such deserialization skips field initializers, so a missing field
        /// is left null instead of "" or "False".
        /// </summary>
        [OptionalField]
        private string _switchDesignation = "";
        [OptionalField]
        private string _rating = "";
        [OptionalField]
        private string _poles = "";
        [OptionalField]
        private string _isWithdrawable = "";
        [OptionalField]
        private string _hasRemoteOpening = "";
        [OptionalField]
        private string _isBreakingVisible = "";
        [OptionalField]
        private string _hasMotorMechanism = "";
        [OptionalField]
        private string _icm = "";
        [OptionalField]
        private string _icw = "";
        [OptionalField]
        private string _icwBreakingTime = "";

        //RCD properties
        [OptionalField]
        private string _earthLeakageImplementation = string.Empty;
        [OptionalField]
        private string _earthLeakageClass = string.Empty;
        /// <summary>
        /// RCD lock flag, separate from _isSolutionLocked but with the same "False" text default.
        /// </summary>
        [OptionalField]
        private string _isRcdSolutionLocked = "False";
        /// <summary>
        /// The _rcd fields back properties with different names: Implementation, Class, PolesCount,
        /// SensivityMode, Sensivities, TempoMode and Tempos.
        /// </summary>
        [OptionalField]
        private string _rcdImplementation = string.Empty;
        [OptionalField]
        private string _rcdClass = string.Empty;
        [OptionalField]
        private string _rcdDesignation = string.Empty;
        [OptionalField]
        private string _rcdRating = string.Empty;
        [OptionalField]
        private string _rcdPoles = string.Empty;
        [OptionalField]
        private string _rcdTypeOfSensitivity = string.Empty;
        [OptionalField]
        private string _rcdSensitivity = string.Empty;
        [OptionalField]
        private string _rcdTypeOfTimedelay = string.Empty;
        [OptionalField]
        private string _rcdTimedelay = string.Empty;

        /// <summary>
        /// ProtectionType has no display attribute, so it carries neither column flags nor a
        /// configuration key.
        /// </summary>
        public string ProtectionType
        {
            get { return _protectionType; }
            set { _protectionType = value; }
        }

        /// <summary>
        /// HasRcd is a Data | Engine input stored as text, not a bool.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SWG.ATT.HasRCD")]
        public string HasRcd
        {
            get { return _hasRcd; }
            set { _hasRcd = value; }
        }

        /// <summary>
        /// Sea sets AbstrainConcat and pairs Data with CalcResult; NetSynchronousGenerator.Sea uses
        /// the same key and also sets AbstrainConcat.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult, AbstrainConcat = true, ConfigXmlID = "EC.CMP.ATT.SystemEarthingArrangement")]
        public string Sea
        {
            get { return _sea; }
            set { _sea = value; }
        }

        /// <summary>
        /// Ib is shown as both Data and CalcResult, and its key is EC.SWG.ATT.ISizePhaseUser rather
        /// than a name matching the property.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult, ConfigXmlID = "EC.SWG.ATT.ISizePhaseUser")]
        public string Ib
        {
            get { return _ib; }
            set { _ib = value; }
        }

        /// <summary>
        /// Cbin and Designation show only in the Solution column with no configuration key;
        /// SwitchDesignation is a separate field with its own ES.DPS.SW key.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Cbin
        {
            get { return _cbin; }
            set { _cbin = value; }
        }
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Designation
        {
            get { return _designation; }
            set { _designation = value; }
        }

        /// <summary>
        /// Every switch selection property from Range to IcwBreakingTime pairs Data with Solution
        /// and uses an ES.DPS.SW key.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.Range")]
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.Designation")]
        public string SwitchDesignation
        {
            get { return _switchDesignation; }
            set { _switchDesignation = value; }
        }
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.Rating")]
        public string Rating
        {
            get { return _rating; }
            set { _rating = value; }
        }
        /// <summary>
        /// Poles maps to the InterruptedPoles key and is unrelated to PolesCount, which reads the
        /// RCD poles field.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.InterruptedPoles")]
        public string Poles
        {
            get { return _poles; }
            set { _poles = value; }
        }
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.IsWithdrawable")]
        public string IsWithdrawable
        {
            get { return _isWithdrawable; }
            set { _isWithdrawable = value; }
        }
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.HasRemoteOpening")]
        public string HasRemoteOpening
        {
            get { return _hasRemoteOpening; }
            set { _hasRemoteOpening = value; }
        }
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.IsBreakingVisible")]
        public string IsBreakingVisible
        {
            get { return _isBreakingVisible; }
            set { _isBreakingVisible = value; }
        }
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.HasMotorMechanism")]
        public string HasMotorMechanism
        {
            get { return _hasMotorMechanism; }
            set { _hasMotorMechanism = value; }
        }
        /// <summary>
        /// Icm, Icw and IcwBreakingTime keep their values as text; no unit is declared on their
        /// attributes.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.Icm")]
        public string Icm
        {
            get { return _icm; }
            set { _icm = value; }
        }
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.Icw")]
        public string Icw
        {
            get { return _icw; }
            set { _icw = value; }
        }
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.SW.IcwBreakingTime")]
        public string IcwBreakingTime
        {
            get { return _icwBreakingTime; }
            set { _icwBreakingTime = value; }
        }

        /// <summary>
        /// EarthLeakageImplementation and EarthLeakageClass are Data | Engine inputs with EC.SWG
        /// keys; Implementation and Class below are Data | Solution properties over different _rcd
        /// fields.
        /// </summary>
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
        /// Shown in the Data column only and holds text, so "False" is its unlocked value.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string IsRcdSolutionLocked
        {
            get { return _isRcdSolutionLocked; }
            set { _isRcdSolutionLocked = value; }
        }
        /// <summary>
        /// Implementation, Class and PolesCount have no configuration key, while RcdDesignation and
        /// RcdRating use RCD.MAN keys.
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
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution)]
        public string PolesCount
        {
            get { return _rcdPoles; }
            set { _rcdPoles = value; }
        }
        /// <summary>
        /// SensivityMode and TempoMode are Data-only and read _rcdTypeOfSensitivity and
        /// _rcdTypeOfTimedelay; Sensivities also shows in Solution, while Tempos does not.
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
        /// Fixed code for this type, different from the "WC" returned by the distribution
        /// components.
        /// </summary>
        public override string Code
        {
            get { return "QB"; }
        }

        #region ICanLockSolution Members

        /// <summary>
        /// Separate from IsRcdSolutionLocked; both default to "False" and are flagged Data only.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string IsSolutionLocked
        {
            get { return _isSolutionLocked; }
            set { _isSolutionLocked = value; }
        }

        #endregion
    }
}
