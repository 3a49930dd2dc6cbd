/*
 * Holds a lighting load's data as string properties on top of LoadComponent: lamp description
 * inputs, usage factor, power and count, plus computed current, voltage drop and short-circuit
 * values. Each property passes straight through to a private field that starts as an empty string,
 * with no parsing or checks. Code returns the constant "EA".
 */
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [System.Serializable()]
    public class NetLighting : LoadComponent
    {

        #region Properties

        /// <summary>
        /// The four lamp inputs are Data-only and have no ConfigXmlID, unlike Ku, Pr and
        /// LoadsNumber below.
        /// </summary>
        private string _lampType = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data)]
        public string LampType
        {
            get { return _lampType; }
            set { _lampType = value; }
        }

        private string _lampPower = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data)]
        public string LampPower
        {
            get { return _lampPower; }
            set { _lampPower = value; }
        }

        private string _lightsNbr = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data)]
        public string LightsNbr
        {
            get { return _lightsNbr; }
            set { _lightsNbr = value; }
        }

        private string _lampsPerLight = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Data)]
        public string LampsPerLight
        {
            get { return _lampsPerLight; }
            set { _lampsPerLight = value; }
        }

        /// <summary>
        /// Ku, Pr and LoadsNumber use the same ConfigXmlIDs and display flags as the properties of
        /// the same names on NetLoad.
        /// </summary>
        private string _ku = "";
        [EcodialPropertyAttribute(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.ALO.ATT.Ku")]
        public string Ku
        {
            get { return _ku; }
            set { _ku = value; }
        }

        private string _pr = "";
        [EcodialPropertyAttribute(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.Pr")]
        public string Pr
        {
            get { return _pr; }
            set { _pr = value; }
        }

        /// <summary>
        /// The property is named LoadsNumber but keyed as "EC.CMP.ATT.ComponentCount".
        /// </summary>
        private string _loadsNumber = "";
        [EcodialPropertyAttribute(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.ComponentCount")]
        public string LoadsNumber
        {
            get { return _loadsNumber; }
            set { _loadsNumber = value; }
        }

        private string _polarity = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Polarity")]
        public string Polarity
        {
            get { return _polarity; }
            set { _polarity = value; }
        }

        /// <summary>
        /// Ir is Solution-only here, while NetLoad flags its Ir as Data.
        /// </summary>
        private string _ir = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution, ConfigXmlID = "EC.CMP.ATT.Ir")]
        public string Ir
        {
            get { return _ir; }
            set { _ir = value; }
        }

        private string _deltau = "";
        [EcodialPropertyAttribute(Display = ColumnDisplayFlag.Solution)]
        public string Deltau
        {
            get { return _deltau; }
            set { _deltau = value; }
        }

        /// <summary>
        /// Short-circuit results are CalcResult-only with no key. Every field here starts as "", so
        /// an unset result reads "" rather than the null a new NetCable gives.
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

        /// <summary>
        /// "EA" differs from the "AA" shared by NetLoad and NetSocket.
        /// </summary>
        public override string Code
        {
            get { return "EA"; }
        }

        #endregion
    }
}
