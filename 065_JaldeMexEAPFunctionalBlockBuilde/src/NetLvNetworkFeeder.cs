/*
 * Holds the values of a source component as strings, each property a plain get/set over its own
 * field. Every property carries EcodialProperty display flags, and all but Multiplier carry a
 * ConfigXmlID. Code is fixed at "W", and UpdateEarthingArrangementFromSea converts Sea into the
 * inherited SystemEarthingArrangement value.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable()]
    public class NetLvNetworkFeeder : SourceComponent
    {
        /// <summary>
        /// Every field starts as empty text except _ra and _rb. No field here is null on a new
        /// object.
        /// </summary>
        private string _vr="";
        private string _if = "";
        private string _ik1min = "";
        private string _ik3max = "";
        private string _multiplier = "";
        private string _ratedCurrent = "";
        /// <summary>
        /// _ra and _rb start as "5" rather than empty, so Ra and Rb return that text until they are
        /// assigned.
        /// </summary>
        private string _ra = "5";
        private string _rb = "5";
        private string _isEquipotentialBonding = string.Empty;
        private string _voltageDropPercentage = "";
        private string _sea = "";
        private string _cosPhiShortCircuit = "";

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Vr")]
        public string Vr
        {
            get { return _vr; }
            set { _vr = value; }
        }

        /// <summary>
        /// Ik1min combines CalcResult and Engine but not Data, and sets ForcePrefixConcat on its
        /// attribute. Ik3max below is declared the same way.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.LVNF.ATT.Ik1min", ForcePrefixConcat = true)]
        public string Ik1min
        {
            get { return _ik1min; }
            set { _ik1min = value; }
        }

        /// <summary>
        /// If carries only the Engine flag. The name compiles because C# keywords are lowercase and
        /// "If" is a different identifier.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.LVNF.ATT.If")]
        public string If
        {
            get { return _if; }
            set { _if = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.LVNF.ATT.CosPhiShortCircuit")]
        public string CosPhiShortCircuit
        {
            get { return _cosPhiShortCircuit; }
            set { _cosPhiShortCircuit = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data|ColumnDisplayFlag.Engine, ConfigXmlID = "EC.LVNF.ATT.VoltageDropPercentage")]
        public string VoltageDropPercentage
        {
            get { return _voltageDropPercentage; }
            set { _voltageDropPercentage = value; }
        }

        /// <summary>
        /// Sea defaults to "". Calling UpdateEarthingArrangementFromSea before it is set passes an
        /// empty string to Enum.Parse, which throws ArgumentException.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "EC.CMP.ATT.SystemEarthingArrangement",AbstrainConcat=true)]
        public string Sea
        {
            get { return _sea; }
            set { _sea = value; }
        }

        /// <summary>
        /// Multiplier carries only the Solution flag and is the one property here without a
        /// ConfigXmlID.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Multiplier
        {
            get { return _multiplier; }
            set { _multiplier = value; }
        }

        /// <summary>
        /// RatedCurrent is stored in _ratedCurrent and keyed as "EC.LVNF.ATT.Ir".
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "EC.LVNF.ATT.Ir")]
        public string RatedCurrent
        {
            get { return _ratedCurrent; }
            set { _ratedCurrent = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.LVNF.ATT.Ik3max", ForcePrefixConcat = true)]
        public string Ik3max
        {
            get { return _ik3max; }
            set { _ik3max = value; }
        }

        /// <summary>
        /// Code is read-only, has no field, and always returns "W".
        /// </summary>
        public override string Code
        {
            get { return "W"; }
        }

        /// <summary>
        /// Rb and Ra carry only the Engine flag and keep their "5" defaults until overwritten.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.LVNF.ATT.Rb")]
        public string Rb
        {
            get { return _rb; }
            set { _rb = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.LVNF.ATT.Ra")]
        public string Ra
        {
            get { return _ra; }
            set { _ra = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.LVNF.ATT.IsEquipotentialBonding")]
        public string IsEquipotentialBonding
        {
            get { return _isEquipotentialBonding; }
            set { _isEquipotentialBonding = value; }
        }

        public override void UpdateEarthingArrangementFromSea()
        {
            // Hyphens are stripped before a case-sensitive Enum.Parse, so "TN-S" is looked up as
            // "TNS". An unknown or empty name throws ArgumentException.
            SystemEarthingArrangement = (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), Sea.Replace("-", ""));
        }
    }
}
