/*
 * Holds a source component's voltage, short-circuit power and short-circuit current values as
 * strings, each property a plain get/set over its own field. EcodialProperty attributes add
 * display flags, and several also give a unit and a ConfigXmlID. Code is fixed at "W", the same
 * value NetLvNetworkFeeder returns, so Code alone does not tell the two apart.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable()]
    public class NetSource : SourceComponent
    {
        /// <summary>
        /// All fields start as empty text, so no getter returns null on a new object.
        /// </summary>
        private string _vr = "";
        private string _sk3max = "";
        private string _sk3min = "";
        private string _ik3max = "";
        private string _ik3min = "";
        private string _skqMinMax = "";
        private string _multiplier = "";

        /// <summary>
        /// Unit is only an attribute setting. The stored text is not converted, so Vr holds
        /// whatever string is assigned.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Vr", Unit=PropertyUnitEnum.KV)]
        public string Vr
        {
            get { return _vr; }
            set { _vr = value; }
        }

        /// <summary>
        /// Sk3min is tagged with the MVA unit and AbstrainConcat. Sk3max below has the same unit
        /// but not AbstrainConcat.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.HVNF.ATT.Sk3min",Unit=PropertyUnitEnum.MVA,AbstrainConcat=true)]
        public string Sk3min
        {
            get { return _sk3min; }
            set { _sk3min = value; }
        }

        /// <summary>
        /// Ik3max and Ik3min carry only the CalcResult flag with the KA unit, and each has its own
        /// ConfigXmlID.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult, Unit=PropertyUnitEnum.KA,ConfigXmlID="EC.HVNF.ATT.Ik3max")]
        public string Ik3max
        {
            get { return _ik3max; }
            set { _ik3max = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult, Unit=PropertyUnitEnum.KA,ConfigXmlID="EC.HVNF.ATT.Ik3min")]
        public string Ik3min
        {
            get { return _ik3min; }
            set { _ik3min = value; }
        }

        /// <summary>
        /// SkqMinMax and Multiplier carry only the Solution flag, with no ConfigXmlID or unit.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string SkqMinMax
        {
            get { return _skqMinMax; }
            set { _skqMinMax = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.HVNF.ATT.Sk3max",Unit=PropertyUnitEnum.MVA)]
        public string Sk3max
        {
            get { return _sk3max; }
            set { _sk3max = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Multiplier 
        {
            get { return _multiplier; }
            set { _multiplier = value; }
        }

        /// <summary>
        /// Code is read-only, has no field, and always returns "W".
        /// </summary>
        public override string Code
        { get { return "W"; } }
    }
}
