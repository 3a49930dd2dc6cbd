/*
 * Holds the attributes of a NetBusbar as strings on a serializable object, with no behaviour
 * beyond get and set. Most properties carry an attribute naming their display columns and, for
 * many, a configuration key; Deltau and Ir carry no attribute at all. Every field starts empty,
 * and Code returns the same fixed value as NetBtsDistribution and NetBtsLighting.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetBusbar : DistributionComponent
    {
        private Dictionary<String, String> polarityMap = new Dictionary<string, string>();

        /// <summary>
        /// Plain input fields; Ks is the only one of their properties with a configuration key
        /// apart from Polarity.
        /// </summary>
        private string _polarity = "";
        private string _ks = "";
        private string _kVA = "";
        private string _kVAR = "";
        /// <summary>
        /// _ikmax, _ikmin and _ief back the CalcResult-only properties; _ir and _deltau back the
        /// two properties that have no display attribute.
        /// </summary>
        private string _ikmax = "";
        private string _ikmin = "";
        private string _ief = "";
        private string _ir = "";
        private string _deltau = "";

        /// <summary>
        /// Backs a Data | Engine property keyed under EC.BUS, the only key of that family in this
        /// class.
        /// </summary>
        private string _equipotentialBoundingTypeOf = "";
        private string _sea = string.Empty;

        /// <summary>
        /// LvBoardName has no configuration key, Range and IP map to EC.SWB keys, and Rating and
        /// Current map to ES.DPS keys.
        /// </summary>
        private string _lvBoardName = string.Empty;
        private string _rating = string.Empty;
        private string _range = string.Empty;
        private string _ip = string.Empty;
        private string _current = string.Empty;

        #region Properties

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.Ks")]
        public string Ks
        {
            get { return this._ks; }
            set { this._ks = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string KVA
        {
            get { return this._kVA; }
            set { this._kVA = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string KVAR
        {
            get { return this._kVAR; }
            set { this._kVAR = value; }
        }

        /// <summary>
        /// Polarity here is flagged Engine only, whereas NetBtsDistribution also shows the same key
        /// in the Data column.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Polarity")]
        public string Polarity
        {
            get { return this._polarity; }
            set { this._polarity = value; }
        }

        /// <summary>
        /// Ief, Ikmax and Ikmin are flagged CalcResult only and carry no ConfigXmlID.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ief
        {
            get { return this._ief; }
            set { this._ief = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ikmax
        {
            get { return this._ikmax; }
            set { this._ikmax = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ikmin
        {
            get { return this._ikmin; }
            set { this._ikmin = value; }
        }

        /// <summary>
        /// Deltau and Ir are the only properties in this class with no display attribute.
        /// </summary>
        public string Deltau
        {
            get { return this._deltau; }
            set { this._deltau = value; }
        }
        public string Ir
        {
            get { return this._ir; }
            set { this._ir = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.BUS.ATT.EquipotentialBoundingTypeOf")]
        public string EquipotentialBoundingTypeOf
        {
            get { return _equipotentialBoundingTypeOf; }
            set { _equipotentialBoundingTypeOf = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CMP.ATT.SystemEarthingArrangement")]
        public string Sea
        {
            get { return _sea; }
            set { _sea = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string LvBoardName
        {
            get { return _lvBoardName; }
            set { _lvBoardName = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.SWB.ATT.Range")]
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.SWB.ATT.IP")]
        public string IP
        {
            get { return _ip; }
            set { _ip = value; }
        }

        /// <summary>
        /// Rating and Current pair Data with Solution; Current's ES.DPS key is the one
        /// NetBtsDistribution.Current also uses.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.LVS.Rating")]
        public string Rating
        {
            get { return _rating; }
            set { _rating = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.LVS.Current")]
        public string Current
        {
            get { return _current; }
            set { _current = value; }
        }
        #endregion

        /// <summary>
        /// Same fixed code as NetBtsDistribution and NetBtsLighting, so Code cannot separate these
        /// types by itself.
        /// </summary>
        public override string Code
        {
            get { return "WC"; }
        }
    }
}
