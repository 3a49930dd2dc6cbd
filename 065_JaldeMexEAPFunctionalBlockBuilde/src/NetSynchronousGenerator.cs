/*
 * Holds the attributes of a NetSynchronousGenerator source as strings on a serializable object,
 * with no behaviour beyond get and set. Ra through X0Percent are Engine-only values with EC.SYN
 * keys, and Ra and Rb also declare a unit on their attribute. Ir, Sr, Vr and Sea use shared EC.CMP
 * keys, and SrLocked is a text flag starting at "False".
 */
using System;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetSynchronousGenerator : SourceComponent
    {
        /// <summary>
        /// Fields behind the Engine-only properties Ra to X0Percent; all start empty.
        /// </summary>
        private string _ra = string.Empty;
        private string _rb = string.Empty;
        private string _xsubdPercent = string.Empty;
        private string _xpdPercent = string.Empty;
        private string _x0Percent = string.Empty;

        private string _ir = string.Empty;
        private string _sr = string.Empty;
        private string _vr = string.Empty;
        private string _sea = string.Empty;
        /// <summary>
        /// Text flag rather than a bool, defaulting to "False".
        /// </summary>
        private string _srLocked = "False";

        public override string Code
        {
            get { return "G"; }
        }

        /// <summary>
        /// Unit is given as PropertyUnitEnum.mohms, as it is for Rb, but the value stays a string
        /// and nothing here converts it.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Engine, Unit = PropertyUnitEnum.mohms, ConfigXmlID = "EC.SYN.ATT.Ra")]
        public string Ra
        {
            get { return _ra; }
            set { _ra = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Engine, Unit = PropertyUnitEnum.mohms, ConfigXmlID = "EC.SYN.ATT.Rb")]
        public string Rb
        {
            get { return _rb; }
            set { _rb = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SYN.ATT.XsubdPercent")]
        public string XsubdPercent
        {
            get { return _xsubdPercent; }
            set { _xsubdPercent = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SYN.ATT.XpdPercent")]
        public string XpdPercent
        {
            get { return _xpdPercent; }
            set { _xpdPercent = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.SYN.ATT.X0Percent")]
        public string X0Percent
        {
            get { return _x0Percent; }
            set { _x0Percent = value; }
        }

        /// <summary>
        /// Ir pairs Data with Solution; unlike Sr and Vr it is neither CalcResult nor Engine.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "EC.CMP.ATT.Ir")]
        public string Ir
        {
            get { return _ir; }
            set { _ir = value; }
        }

        /// <summary>
        /// Sr and Vr carry all four ColumnDisplayFlag values combined with OR, the widest display
        /// of any property in this class.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Sr")]
        public string Sr
        {
            get { return _sr; }
            set { _sr = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Vr")]
        public string Vr
        {
            get { return _vr; }
            set { _vr = value; }
        }

        /// <summary>
        /// Sets AbstrainConcat under the same key as NetSwitch.Sea.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Solution, AbstrainConcat = true, ConfigXmlID = "EC.CMP.ATT.SystemEarthingArrangement")]
        public string Sea
        {
            get { return _sea; }
            set { _sea = value; }
        }

        /// <summary>
        /// Shown in the Data column only; nothing in this class ties its value to Sr.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string SrLocked
        {
            get { return _srLocked; }
            set { _srLocked = value; }
        }
    }
}
