/*
 * Holds one cable's data as a serializable set of string properties: inputs such as conductor
 * types, insulation, length, voltage-drop limit and installation conditions, and solution values
 * such as currents, cross-sections and conductor counts. Apart from Code, which returns a
 * constant, every property reads and writes its own private field directly, with no parsing,
 * validation or side effects. Numbers and yes/no values therefore travel as text, and whatever a
 * caller stores comes back unchanged. Each property's EcodialPropertyAttribute combines
 * ColumnDisplayFlag values to place it in one or more of the Data, CalcResult, Solution and Engine
 * groups, and many also name a ConfigXmlID key. No call order is required.
 */
using JaldeMex.EAP.Common;
using System;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder 
{
    /// <summary>
    /// Marked [Serializable], so every private field is written out, including solution fields that
    /// are still null. Renaming a field breaks the match with data already serialized under the old
    /// name.
    /// </summary>
    [Serializable()]
    public class NetCable : WiringComponent, IManualControllable
    {
        // ===========================================================================================================
        #region LIST ATTRIBUTS
        private string _componentChoice = "";
        /// <summary>
        /// These input fields start as an empty string, while the solution fields further down
        /// start null. A new cable therefore returns "" for LiveConductorType but null for Ib or
        /// Section.
        /// </summary>
        private string _liveConductorType = "";
        private string _phaseConductorCore = "";
        private string _neutralConductorCore = "";
        private string _pEConductorCore = "";
        private string _insulation = "";
        private string _deltaUMax = "";
        private string _length = "";
        
        // Config
        [OptionalField]
        private string _situation = "";
        [OptionalField]
        private string _installationSystem = "";
        [OptionalField]
        private string _subInstallationSystem = "";
        [OptionalField]
        private string _referenceMethod = "";
        [OptionalField]
        private string _installationMethodNumber = "";
        [OptionalField]
        private string _numberOfTrays = "";
        [OptionalField]
        private string _ambientTemperatureGround = "";
        [OptionalField]
        private string _groundThermalResistivity = "";
        [OptionalField]
        private string _ambientTemperatureAir = "";
        [OptionalField]
        private string _additionalTouchingCircuitsNumberOf = "";
        [OptionalField]
        private string _arrangementTouchingCircuit = "";
        [OptionalField]
        private string _conductorArrangementTrefoilOrFlat = "";
        //Solution
        private string _ib;
        /// <summary>
        /// The solution fields have no initializer, so each stays null until something assigns it,
        /// and every reader must cope with null.
        /// </summary>
        private string _deltau;
        private string _section;
        private string _moi;
        private string _core;
        private string _iz;
        private string _un;
        private string _ikmin;
        private string _ikmax;
        private string _ief;
        private string _phase;
        private string _neutral;
        private string _pE;
        private string _phaseConductorNumberOf;
        private string _phaseConductorCrossSectionArea;
        private string _phaseIz;
        private string _neutralConductorNumberOf;
        private string _neutralConductorCrossSectionArea;
        private string _neutralIz;
        private string _peConductorNumberOf;
        private string _peConductorCrossSectionArea;
        /// <summary>
        /// _penNbr and _penCsa back PENConductorNumberOf and PENConductorCrossSectionArea. Their
        /// names do not follow the property names, so trace them by property.
        /// </summary>
        private string _penNbr;
        private string _penCsa;
        private string _hasNeutral;
        private string _sizingCurrentChoice;
        private string _pEConductorType;
        private string _csaMaxRequested;
        private string _thdi3;
        private string _kUser;
        private string _installationMethod;
        private string _conductorConstitution;
        /// <summary>
        /// The only solution field with a starting value. It is the text "False", not a bool, so
        /// readers compare strings, and a freshly built cable reports "False" rather than null.
        /// </summary>
        private string _isSolutionLocked = "False";
        #endregion

        // ===========================================================================================================
        #region PROPERTIES LIST
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CBL.ATT.LiveConductorType")]
        public string LiveConductorType
        {
            // Like the core, insulation and DeltaUMax properties below, this carries only the
            // Engine flag and no Data flag.
            get { return _liveConductorType; }
            set { _liveConductorType = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.PhaseConductorCore")]
        public string PhaseConductorCore
        {
            get { return _phaseConductorCore; }
            set { _phaseConductorCore = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.NeutralConductorCore")]
        public string NeutralConductorCore
        {
            get { return _neutralConductorCore; }
            set { _neutralConductorCore = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.PEConductorCore")]
        public string PEConductorCore
        {
            get { return _pEConductorCore; }
            set { _pEConductorCore = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CBL.ATT.Insulation")]
        public string Insulation
        {
            get { return _insulation; }
            set { _insulation = value; }
        }

        /// <summary>
        /// The only property in this class that carries all four display flags. The flags are
        /// combined with bitwise OR, so a single value names several groups at once.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.DC.ATT.Length")]
        public string Length
        {
            get { return _length; }
            set { _length = value; }
        }

        /// <summary>
        /// Shares its name with NetLoad.DeltaUMax but is keyed "EC.DC.ATT.DeltaUMax" rather than
        /// "EC.ALO.ATT.DeltaUMax", so the two do not share a ConfigXmlID.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.DeltaUMax")]
        public string DeltaUMax
        {
            get { return _deltaUMax; }
            set { _deltaUMax = value; }
        }

        /// <summary>
        /// Ib and Deltau are flagged CalcResult only, have no ConfigXmlID and start null.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.CalcResult)]
        public string Ib
        {
            get { return _ib; }
            set { _ib = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.CalcResult)]
        public string Deltau
        {
            get { return _deltau; }
            set { _deltau = value; }
        }

        /// <summary>
        /// The properties from Section through PE are Solution-only, have no ConfigXmlID and start
        /// null.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Section
        {
            get { return _section; }
            set { _section = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Moi
        {
            get { return _moi; }
            set { _moi = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Core
        {
            get { return _core; }
            set { _core = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Iz
        {
            get { return _iz; }
            set { _iz = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Un
        {
            get { return _un; }
            set { _un = value; }
        }

        /// <summary>
        /// Here the short-circuit values sit in the Solution group, whereas NetLoad and NetLighting
        /// flag their Ikmax, Ikmin and Ief as CalcResult.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Ikmin
        {
            get { return _ikmin; }
            set { _ikmin = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Ikmax
        {
            get { return _ikmax; }
            set { _ikmax = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Ief
        {
            get { return _ief; }
            set { _ief = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Phase
        {
            get { return _phase; }
            set { _phase = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Neutral
        {
            get { return _neutral; }
            set { _neutral = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string PE
        {
            get { return _pE; }
            set { _pE = value; }
        }

        /// <summary>
        /// Appears under Data, Solution and Engine, so the same string shows both as an input and
        /// in the solution view.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CBL.ATT.PEConductorType")]
        public string PEConductorType
        {
            get { return _pEConductorType; }
            set { _pEConductorType = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.SizingCurrentChoice")]
        public string SizingCurrentChoice
        {
            get { return _sizingCurrentChoice; }
            set { _sizingCurrentChoice = value; }
        }

        /// <summary>
        /// Data-only. Its field has no initializer, so it reads null until it is set.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.ATT.CSAMaxRequested")]
        public string CsaMaxRequested
        {
            get { return _csaMaxRequested; }
            set { _csaMaxRequested = value; }
        }

        /// <summary>
        /// Uses the same ConfigXmlID, "EC.CMP.ATT.THDi3", as NetLoad.Thdi3.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.THDi3")]
        public string Thdi3
        {
            get { return _thdi3; }
            set { _thdi3 = value; }
        }

        /// <summary>
        /// Unlike the installation properties that follow, this has no ConfigXmlID and its field
        /// has no initializer. It starts null, while Situation and the others start "".
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data)]
        public string InstallationMethod
        {
            get { return _installationMethod; }
            set { _installationMethod = value; }
        }

        /// <summary>
        /// Situation through ArrangementTouchingCircuit expose the [OptionalField] configuration
        /// fields. After loading data that lacked them, they return null instead of "".
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.MOI.ATT.Situation")]
        public string Situation
        {
            get { return _situation; }
            set { _situation = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.MOI.ATT.InstallationSystem")]
        public string InstallationSystem
        {
            get { return _installationSystem; }
            set { _installationSystem = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.MOI.ATT.SubInstallationSystem")]
        public string SubInstallationSystem
        {
            get { return _subInstallationSystem; }
            set { _subInstallationSystem = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.MOI.ATT.ReferenceMethod")]
        public string ReferenceMethod
        {
            get { return _referenceMethod; }
            set { _referenceMethod = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.MOI.ATT.InstallationMethodNumber")]
        public string InstallationMethodNumber
        {
            get { return _installationMethodNumber; }
            set { _installationMethodNumber = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.MOI.ATT.NumberOfTrays")]
        public string NumberOfTrays
        {
            get { return _numberOfTrays; }
            set { _numberOfTrays = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.MOI.ATT.AmbientTemperatureGround")]
        public string AmbientTemperatureGround
        {
            get { return _ambientTemperatureGround; }
            set { _ambientTemperatureGround = value; }
        }

        /// <summary>
        /// Key prefixes change within this group (EC.CBL.MOI.ATT, then EC.CBL.ATT, and EC.CMP.ATT
        /// for AmbientTemperatureAir), so no key can be inferred from the property name alone.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.ATT.GroundThermalResistivity")]
        public string GroundThermalResistivity
        {
            get { return _groundThermalResistivity; }
            set { _groundThermalResistivity = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CMP.ATT.AmbientTemperatureAir")]
        public string AmbientTemperatureAir
        {
            get { return _ambientTemperatureAir; }
            set { _ambientTemperatureAir = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.ATT.AdditionalTouchingCircuitsNumberOf")]
        public string AdditionalTouchingCircuitsNumberOf
        {
            get { return _additionalTouchingCircuitsNumberOf; }
            set { _additionalTouchingCircuitsNumberOf = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.ATT.ConductorArrangementTrefoilOrFlat")]
        public string ConductorArrangementTrefoilOrFlat
        {
            get { return _conductorArrangementTrefoilOrFlat; }
            set { _conductorArrangementTrefoilOrFlat = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CBL.ATT.ArrangementTouchingCircuit")]
        public string ArrangementTouchingCircuit
        {
            get { return _arrangementTouchingCircuit; }
            set { _arrangementTouchingCircuit = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.KUser")]
        public string KUser
        {
            get { return _kUser; }
            set { _kUser = value; }
        }

        /// <summary>
        /// Has no setter and no backing field, so every NetCable returns the same "WD" regardless
        /// of its other values.
        /// </summary>
        public override string Code
        {
            get { return "WD"; }
        }
        #endregion
        // ===========================================================================================================
        #region PROPERTIES SOLUTION

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CMP.ATT.ComponentChangeChoice")]
        public string ComponentChoice
        {
            // The property is named ComponentChoice but keyed "EC.CMP.ATT.ComponentChangeChoice",
            // and its field starts as "".
            get
            {
                return _componentChoice;
            }

            set
            {
                _componentChoice = value;
            }
        }

        /// <summary>
        /// The conductor counts, cross-section areas and real Iz values below are keyed under
        /// ES.DPS rather than EC. Each shows under both Data and Solution, and each starts null.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.DC.PhaseConductorNumberOf")]
        public string PhaseConductorNumberOf
        {
            get { return _phaseConductorNumberOf; }
            set { _phaseConductorNumberOf = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.DC.PhaseConductorCrossSectionArea")]
        public string PhaseConductorCrossSectionArea
        {
            get { return _phaseConductorCrossSectionArea; }
            set { _phaseConductorCrossSectionArea = value; }
        }

        /// <summary>
        /// Keyed as PhaseRealIz. It is separate from the Solution-only Iz above: the two fields are
        /// set independently and nothing here keeps them equal.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CBL.PhaseRealIz")]
        public string PhaseIz
        {
            get { return _phaseIz; }
            set { _phaseIz = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.DC.NeutralConductorNumberOf")]
        public string NeutralConductorNumberOf
        {
            get { return _neutralConductorNumberOf; }
            set { _neutralConductorNumberOf = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.DC.NeutralConductorCrossSectionArea")]
        public string NeutralConductorCrossSectionArea
        {
            get { return _neutralConductorCrossSectionArea; }
            set { _neutralConductorCrossSectionArea = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.CBL.NeutralRealIz")]
        public string NeutralIz
        {
            get { return _neutralIz; }
            set { _neutralIz = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.DC.PEConductorNumberOf")]
        public string PEConductorNumberOf
        {
            get { return _peConductorNumberOf; }
            set { _peConductorNumberOf = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.DC.PEConductorCrossSectionArea")]
        public string PEConductorCrossSectionArea
        {
            get { return _peConductorCrossSectionArea; }
            set { _peConductorCrossSectionArea = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.DC.PENConductorNumberOf")]
        public string PENConductorNumberOf
        {
            get { return _penNbr; }
            set { _penNbr = value; }
        }

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.DC.PENConductorCrossSectionArea")]
        public string PENConductorCrossSectionArea
        {
            get { return _penCsa; }
            set { _penCsa = value; }
        }

        /// <summary>
        /// The setter stores any string without checking it, so nothing here limits the value to
        /// "True" or "False".
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data)]
        public string IsSolutionLocked
        {
            get { return _isSolutionLocked; }
            set { _isSolutionLocked = value; }
        }
        #endregion

        // ===========================================================================================================
        #region ATTRIBUTES

        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "CABLE.MAN.ATT.ConductorConstitution")]
        public string ConductorConstitution
        {
            // The only key in this class under the CABLE.MAN.ATT prefix.
            get
            {
                return _conductorConstitution;
            }

            set
            {
                _conductorConstitution = value;
            }
        }

        /// <summary>
        /// Has no ConfigXmlID, and its field has no initializer, so unlike IsSolutionLocked it
        /// starts null.
        /// </summary>
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data)]
        public string HasNeutral
        {
            get { return _hasNeutral; }
            set { _hasNeutral = value; }
        }
        #endregion
    }
}
