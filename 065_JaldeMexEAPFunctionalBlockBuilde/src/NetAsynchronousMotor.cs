/*
 * Motor load whose inputs and results are all string properties tagged with display flags. The
 * inputs draw ConfigXmlIDs from several prefixes: ASM, VSD, CMP, ALO and APL. Most inputs carry
 * Data and Engine, while Sr and Pr carry Data only. Ikmax, Ikmin and Ief carry only CalcResult and
 * have no ConfigXmlID. Every value defaults to the empty string, the setters store what they
 * receive unchecked, and Code identifies the class as MA.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable()]
    public class NetAsynchronousMotor : LoadComponent
    {
        /// <summary>
        /// StartupTypeOf takes an EC.ASM ID, whereas ApplicationType below takes an EC.VSD ID; both
        /// live directly on this class.
        /// </summary>
        private string _startupTypeOf = "";
        ///继承结构有冲突，负载不具有开启方式和VSD设备的类型属性
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ASM.ATT.StartupTypeOf"
        )]
        public string StartupTypeOf
        {
            get { return _startupTypeOf; }
            set { _startupTypeOf = value; }
        }

        private string _applicationType = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.VSD.ATT.ApplicationType"
        )]
        public string ApplicationType
        {
            get { return _applicationType; }
            set { _applicationType = value; }
        }

        private string _pmr = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ASM.ATT.Pmr")]
        public string Pmr
        {
            get { return _pmr; }
            set { _pmr = value; }
        }

        private string _iLRDividedByIr = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ASM.ATT.ILRDividedByIr"
        )]
        public string ILRDividedByIr
        {
            get { return _iLRDividedByIr; }
            set { _iLRDividedByIr = value; }
        }

        private string _iLRSubDividedByILR = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ASM.ATT.ILRSubDividedByILR"
        )]
        public string ILRSubDividedByILR
        {
            get { return _iLRSubDividedByILR; }
            set { _iLRSubDividedByILR = value; }
        }

        private string _cosPhiRated = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.CosPhiRated")]
        public string CosPhiRated
        {
            get { return _cosPhiRated; }
            set { _cosPhiRated = value; }
        }

        /// <summary>
        /// Sr and Pr lack the Engine flag that their neighbours carry, so any step that filters on
        /// Engine skips them.
        /// </summary>
        private string _sr = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data,
            ConfigXmlID = "EC.CMP.ATT.Sr"
        )]
        public string Sr
        {
            get { return _sr; }
            set { _sr = value; }
        }

        private string _pr = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data,
            ConfigXmlID = "EC.CMP.ATT.Pr"
        )]
        public string Pr
        {
            get { return _pr; }
            set { _pr = value; }
        }

        private string _ir = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.Ir"
        )]
        public string Ir
        {
            get { return _ir; }
            set { _ir = value; }
        }

        private string _ku = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ALO.ATT.Ku"
        )]
        public string Ku
        {
            get { return _ku; }
            set { _ku = value; }
        }

        /// <summary>
        /// The property name PmrForMotorSizing differs from the field and the ConfigXmlID, which
        /// both say PmrForMotorstarterSizing.
        /// </summary>
        private string _pmrForMotorstarterSizing = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ASM.ATT.PmrForMotorstarterSizing"
        )]
        public string PmrForMotorSizing
        {
            get { return _pmrForMotorstarterSizing; }
            set { _pmrForMotorstarterSizing = value; }
        }

        /// <summary>
        /// The count is text like everything else; a count of 3 is stored as the string "3".
        /// </summary>
        private string _componentCount = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.ComponentCount"
        )]       
        public string ComponentCount
        {
            get { return _componentCount; }
            set { _componentCount = value; }
        }

        /// <summary>
        /// DeltaUMaxDem (EC.ASM) and DeltaUMax (EC.ALO) are separate values with separate IDs;
        /// setting one does not touch the other.
        /// </summary>
        private string _deltaUMaxDem = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ASM.ATT.DeltaUMaxDem"
        )]
        public string DeltaUMaxDem
        {
            get { return _deltaUMaxDem; }
            set { _deltaUMaxDem = value; }
        }

        private string _deltaUMax = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ALO.ATT.DeltaUMax"
        )]
        public string DeltaUMax
        {
            get { return _deltaUMax; }
            set { _deltaUMax = value; }
        }

        /// <summary>
        /// This is held as text, not a bool, and its ID has no ATT segment, unlike the other IDs in
        /// this class.
        /// </summary>
        private string _isHarmonicDistorting = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.APL.IsHarmonicDistorting"
        )]
        public string IsHarmonicDistorting
        {
            get { return _isHarmonicDistorting; }
            set { _isHarmonicDistorting = value; }
        }

        /// <summary>
        /// 列名自相矛盾
        /// </summary>
        private string _thdi3 = "";
        /// <summary>
        /// Shares its ConfigXmlID, EC.CMP.ATT.THDi3, with NetBts.Thdi3.
        /// </summary>
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.THDi3"
        )]
        public string Thdi3
        {
            get { return _thdi3; }
            set { _thdi3 = value; }
        }

        /// <summary>
        /// Ikmax, Ikmin and Ief are result slots: they carry CalcResult only and have no
        /// ConfigXmlID linking them to configuration.
        /// </summary>
        private string _ikmax = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.CalcResult
        )]
        public string Ikmax
        {
            get { return _ikmax; }
            set { _ikmax = value; }
        }

        private string _ikmin = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.CalcResult
        )]
        public string Ikmin
        {
            get { return _ikmin; }
            set { _ikmin = value; }
        }

        private string _ief = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.CalcResult
        )]
        public string Ief
        {
            get { return _ief; }
            set { _ief = value; }
        }

        /// <summary>
        /// MA is this class's code; NetBts and NetDirectLink both return WD.
        /// </summary>
        public override string Code
        {
            get { return "MA"; }
        }
    }
}
