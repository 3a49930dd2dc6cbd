/*
 * Holds a general load's data as string properties on top of LoadComponent. Inputs include power,
 * power factor, usage factor, count, phase connection, harmonic settings and a voltage-drop limit;
 * outputs include rated current, voltage drop and short-circuit values. Every property reads and
 * writes its own private field, each starting as an empty string, with no conversion or
 * validation. NetSocket inherits all of it unchanged.
 */
using JaldeMex.EAP.Common;
using System;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable()]
    public class NetLoad : LoadComponent
    {
        #region Attributes

        /// <summary>
        /// CosPhiRated, Ku, Pr and LoadsNumber are each flagged Data, Solution and Engine, so one
        /// stored string appears in all three groups.
        /// </summary>
        private string _cosPhiRated = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.CosPhiRated")]
        public string CosPhiRated
        {
            get { return _cosPhiRated; }
            set { _cosPhiRated = value; }
        }

        private string _ku = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ALO.ATT.Ku")]
        public string Ku
        {
            get { return _ku; }
            set { _ku = value; }
        }

        private string _pr = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.Pr")]
        public string Pr
        {
            get { return _pr; }
            set { _pr = value; }
        }

        private string _loadsNumber = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.ComponentCount")]
        public string LoadsNumber
        {
            get { return _loadsNumber; }
            set { _loadsNumber = value; }
        }

        /// <summary>
        /// Engine-only, with no Data flag, unlike the inputs around it.
        /// </summary>
        private string _polarity = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Polarity")]
        public string Polarity
        {
            get { return _polarity; }
            set { _polarity = value; }
        }

        /// <summary>
        /// The only optional field in this class. Data that lacks it still deserializes, but
        /// _connection is then null rather than "", because initializers do not run on
        /// deserialization.
        /// </summary>
        [OptionalField]
        private string _connection = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "CON.ATT.PhasesConnection")]
        public string Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        /// <summary>
        /// Ir is a keyed Data property here, while NetLighting keeps its Ir in the Solution group.
        /// </summary>
        private string _ir = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CMP.ATT.Ir")]
        public string Ir
        {
            get { return _ir; }
            set { _ir = value; }
        }

        /// <summary>
        /// Short-circuit values are CalcResult-only and have no ConfigXmlID.
        /// </summary>
        private string _ikmax = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.CalcResult)]
        public string Ikmax
        {
            get { return _ikmax; }
            set { _ikmax = value; }
        }

        private string _ikmin = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.CalcResult)]
        public string Ikmin
        {
            get { return _ikmin; }
            set { _ikmin = value; }
        }

        private string _ief = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.CalcResult)]
        public string Ief
        {
            get { return _ief; }
            set { _ief = value; }
        }

        private string _deltau = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Deltau
        {
            get { return _deltau; }
            set { _deltau = value; }
        }

        /// <summary>
        /// IsTerminal, ContainsMotor and IsHarmonicDistorting are plain strings, so any true/false
        /// meaning rests on the text stored. All three carry the Data and Engine flags.
        /// </summary>
        private string _isTerminal = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.APL.IsTerminal")]
        public string IsTerminal
        {
            get { return _isTerminal; }
            set { _isTerminal = value; }
        }

        private string _containsMotor = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.APL.ContainsMotor")]
        public string ContainsMotor
        {
            get { return _containsMotor; }
            set { _containsMotor = value; }
        }

        /// <summary>
        /// Backs IsHarmonicDistorting, even though the field name differs.
        /// </summary>
        private string _hasNonLinearLoad = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.APL.IsHarmonicDistorting")]
        public string IsHarmonicDistorting
        {
            get { return _hasNonLinearLoad; }
            set { _hasNonLinearLoad = value; }
        }

        private string _thdi3 = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.THDi3")]
        public string Thdi3
        {
            get { return _thdi3; }
            set { _thdi3 = value; }
        }

        /// <summary>
        /// Backs DeltaUMax. Its key, "EC.ALO.ATT.DeltaUMax", differs from the one used by
        /// NetCable.DeltaUMax.
        /// </summary>
        private string _deltauTolerance = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ALO.ATT.DeltaUMax")]
        public string DeltaUMax
        {
            get { return _deltauTolerance; }
            set { _deltauTolerance = value; }
        }

        /// <summary>
        /// Data-only and keyed "EC.CMP.ATT.Sr".
        /// </summary>
        private string _sr = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data,
            ConfigXmlID = "EC.CMP.ATT.Sr")]
        public string Sr
        {
            get { return _sr; }
            set { _sr = value; }
        }
        #endregion

        /// <summary>
        /// NetSocket overrides this with the same "AA", so both types report the same code.
        /// </summary>
        public override string Code
        {
            get { return "AA"; }
        }
    }
}
