/*
 * Transformer component that keeps every rating and setting as a string. Each property's
 * EcodialProperty attribute says where it is displayed (data, calculation result, solution,
 * engine) and which configuration id it binds to. Sea holds the earthing arrangement as text, and
 * UpdateEarthingArrangementFromSea turns it into the SystemEarthingArrangement enum. Most fields
 * start empty. Ra and Rb start at "10", and SrLocked starts at the text "False". The component
 * identifies itself with the code "TA".
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetPowerTransformer : TransformerComponent
    {
        /// <summary>
        /// Vr and Urt2 share the ConfigXmlID "EC.CMP.ATT.Vr". Vr also carries the Engine flag,
        /// which Urt2 lacks.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data |
                                    ColumnDisplayFlag.CalcResult |
                                    ColumnDisplayFlag.Solution |
                                    ColumnDisplayFlag.Engine, Unit = PropertyUnitEnum.V, ConfigXmlID = "EC.CMP.ATT.Vr")]
        public string Vr
        {
            get { return _vr; }
            set { _vr = value; }
        }

          
        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.TR2.ATT.Insulation")]
        public string Insulation
        {
            get { return _insulation; }
            set { _insulation= value; }
        }

          /// <summary>
          /// InsulationEng, SrLocked and CurrentDemand are Data-only and have no ConfigXmlID,
          /// unlike Insulation, which binds to an engine id.
          /// </summary>
          [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string InsulationEng
        {
            get
            {
                return _insulationEng;
            }

            set
            {
                _insulationEng = value;
            }
        }
        
        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.TR2.ATT.LossesType")]
        public string LossesType
        {
            get { return _lossesType; }
            set { _lossesType = value; }
        }

        [ EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CMP.ATT.Qr")]
        public string Qr
        {
            get { return _qr; }
            set { _qr = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data |
                                   ColumnDisplayFlag.CalcResult |
                                   ColumnDisplayFlag.Solution, Unit = PropertyUnitEnum.V, ConfigXmlID = "EC.CMP.ATT.Vr")]
        public string Urt2
        {
            get { return _urt2; }
            set { _urt2 = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data |
                    ColumnDisplayFlag.CalcResult |
                    ColumnDisplayFlag.Solution |
                    ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Sr")]
        public string Sr
        {
            get { return _sr; }
            set { _sr = value; }
        }

        /// <summary>
        /// The lock state is a string, not a bool, and starts as "False". Code that reads it must
        /// compare text or parse it.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string SrLocked
        {
            get { return _srLocked; }
            set { _srLocked = value; }
        }

        /// <summary>
        /// Ukr is backed by _ukrt, and Pkrt by _pr. The property names differ from their field
        /// names, and the Pkrt binding id ends in Pr.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data |
                                  ColumnDisplayFlag.CalcResult |
                                  ColumnDisplayFlag.Engine, ConfigXmlID = "EC.TR2.ATT.Ukr")]
        public string Ukr
        {
            get { return _ukrt; }
            set { _ukrt = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult |
                                   ColumnDisplayFlag.Solution |
                                   ColumnDisplayFlag.Engine, ConfigXmlID = "EC.TR2.ATT.Range")]
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }

        [EcodialProperty(
             Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Solution,
             ConfigXmlID = "EC.CMP.ATT.Pr")]
        public string Pkrt
        {
            get { return _pr; }
            set { _pr = value; }
        }

        /// <summary>
        /// Urt20 is bound to the no-load output voltage id. Uit0 and Ir that follow are flagged as
        /// calculation or solution results plus engine, but not as data.
        /// </summary>
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Solution,
            ConfigXmlID = "EC.TR2.ATT.VrOutputNoLoad")]
        public string Urt20
        {
            get { return _urt20; }
            set { _urt20 = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult |
                                   ColumnDisplayFlag.Solution |
                                   ColumnDisplayFlag.Engine, ConfigXmlID = "EC.TR2.ATT.Uit0")]
        public string Uit0
        {
            get { return _uit0; }
            set { _uit0 = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult |
                                   ColumnDisplayFlag.Solution |
                                   ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Ir")]
        public string Ir
        {
            get { return _ir; }
            set { _ir = value; }
        }

        /// <summary>
        /// Among these properties, only Sea sets AbstrainConcat. Its text is also the input for
        /// UpdateEarthingArrangementFromSea.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data |
                                  ColumnDisplayFlag.CalcResult |
                                  ColumnDisplayFlag.Solution, ConfigXmlID = "EC.CMP.ATT.SystemEarthingArrangement", AbstrainConcat = true)]
        public string Sea
        {
            get { return _sea; }
            set { _sea = value; }
        }

        public override string Code
        {
            get { return "TA"; }
        }

        /// <summary>
        /// Ra and Rb are engine-only settings that start at "10" rather than empty.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.TR2.ATT.Ra")]
        public string Ra
        {
            get { return _ra; }
            set { _ra = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.TR2.ATT.Rb")]
        public string Rb
        {
            get { return _rb; }
            set { _rb = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.TR2.ATT.VrInput")]
        public string VrInput
        {
            get { return _vrInput; }
            set { _vrInput = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string CurrentDemand
        {
            get
            {
                return _currentDemand;
            }
            set
            {
                _currentDemand = value;
            }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.TR2.ATT.ConnectionInput")]
        public string ConnectionInput
        {
            get { return _connectionInput; }
            set { _connectionInput = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.TR2.ATT.ConnectionOutput")]
        public string ConnectionOutput
        {
            get { return _connectionOutput; }
            set { _connectionOutput = value; }
        }

        /// <summary>
        /// The hyphens are removed before the parse, so "TN-S" becomes "TNS". The parse is
        /// case-sensitive. The default empty Sea makes Enum.Parse throw ArgumentException, and a
        /// null Sea throws NullReferenceException.
        /// </summary>
        public override void UpdateEarthingArrangementFromSea()

        {
            SystemEarthingArrangement = (SystemEarthingArrangementEnumeration) Enum.Parse(typeof (SystemEarthingArrangementEnumeration), Sea.Replace("-", ""));
        }

        /// <summary>
        /// Fields start as empty strings so that reads return text rather than null. Only _ra, _rb
        /// and _srLocked have other defaults.
        /// </summary>
        string _vr = "";
        string _insulation = "";
        string _insulationEng = "";
        string _currentDemand = "";
        string _vrInput = "";
        string _connectionOutput = "";
        string _lossesType = "";
        string _connectionInput = "";
        string _sea = "";
        string _ukrt = "";
        string _sr = "";
        string _urt2 = "";
        string _ra = "10";
        string _rb = "10";
        string _srLocked = "False";
        string _qr = "";
        string _range = "";
        string _pr = "";
        string _urt20 = "";
        string _uit0 = "";
        string _ir = "";
    }
}
