/*
 * Serves as a serializable set of text attributes for a distribution component, with no logic
 * beyond plain get/set over string fields. Every field starts empty except the lock flag, which
 * starts as the text "False"; values stay as display text, so any parsing is left to callers. Each
 * property's attribute combines ColumnDisplayFlag values with bitwise OR to choose its columns
 * and, where given, names the configuration key it maps to. Code returns a fixed string that
 * NetBtsLighting and NetBusbar also return.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetBtsDistribution : DistributionComponent, IManualControllable
    {
        private Dictionary<String, String> polarityMap = new Dictionary<string, string>();

        /// <summary>
        /// Input fields; the properties over most of them carry a configuration key, while KVA and
        /// KVAR are shown in the Data column without one.
        /// </summary>
        private string _ks = "";
        private string _kVA = "";
        private string _kVAR = "";
        /// <summary>
        /// These three back Ikmax, Ikmin and Ief, which are flagged CalcResult only and have no
        /// configuration key.
        /// </summary>
        private string _ikmax = "";
        private string _ikmin = "";
        private string _ief = "";
        private string _current = string.Empty;
        private string _powerSupplyLocation = "";
        private string _requestedIP = "";
        private string _requestedIk = "";
        private string _feedersDistribution = "";
        private string _ambientTemperatureAir = "";
        private string _applicationTypeOf = "";
        private string _coordinationWithCircuitBreaker = "";

        private string _length = string.Empty;
        private string _phaseConductorCore = string.Empty;
        private string _deltaUMax = "";
        private string _polarity = "";
        private string _THDi3 = string.Empty;
        private string _sea = "";

        /// <summary>
        /// Solution-side fields; among these only Range has a configuration key, and it uses the
        /// SOL.MAN prefix instead of the EC prefixes of the input attributes.
        /// </summary>
        private string _rating = "";
        private string _designation = "";
        private string _range = string.Empty;
        private string _constitution = string.Empty;
        /// <summary>
        /// Lock state is kept as the text "False" rather than a bool, so anything comparing it has
        /// to match the string form.
        /// </summary>
        private string _isSolutionLocked = "False";
        private string _productSelectionHyperlink = string.Empty;


        /// <summary>
        /// Data | Engine places the property in both columns; its EC.DC key family is shared with
        /// Length, PhaseConductorCore and DeltaUMax.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.Ks")]
        public string Ks
        {
            get { return _ks; }
            set { _ks = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string KVA
        {
            get { return _kVA; }
            set { _kVA = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string KVAR
        {
            get { return _kVAR; }
            set { _kVAR = value; }
        }

        /// <summary>
        /// Ikmax, Ikmin and Ief are the only CalcResult-only properties here, and none of them
        /// carries a ConfigXmlID.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ikmax
        {
            get { return _ikmax; }
            set { _ikmax = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ikmin
        {
            get { return _ikmin; }
            set { _ikmin = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.CalcResult)]
        public string Ief
        {
            get { return _ief; }
            set { _ief = value; }
        }

        /// <summary>
        /// PowerSupplyLocation starts the run of EC.BTS inputs; all of these except RequestedIP and
        /// RequestedIk are also flagged Engine.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.BTS.ATT.PowerSupplyLocation")]
        public string PowerSupplyLocation
        {
            get { return _powerSupplyLocation; }
            set { _powerSupplyLocation = value; }
        }

        /// <summary>
        /// RequestedIP and RequestedIk show only in the Data column even though they map to
        /// configuration keys.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.BTS.ATT.RequestedIP")]
        public string RequestedIP
        {
            get { return _requestedIP; }
            set { _requestedIP = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.BTS.ATT.RequestedIk")]
        public string RequestedIk
        {
            get { return _requestedIk; }
            set { _requestedIk = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.BTS.ATT.FeedersDistribution")]
        public string FeedersDistribution
        {
            get { return _feedersDistribution; }
            set { _feedersDistribution = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.BTS.ATT.AmbientTemperatureAir")]
        public string AmbientTemperatureAir
        {
            get { return _ambientTemperatureAir; }
            set { _ambientTemperatureAir = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.BTS.ATT.ApplicationTypeOf")]
        public string ApplicationTypeOf
        {
            get { return _applicationTypeOf; }
            set { _applicationTypeOf = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.BTS.ATT.CoordinationWithCircuitBreaker")]
        public string CoordinationWithCircuitBreaker
        {
            get { return _coordinationWithCircuitBreaker; }
            set { _coordinationWithCircuitBreaker = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.Length")]
        public string Length
        {
            get { return _length; }
            set { _length = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.PhaseConductorCore")]
        public string PhaseConductorCore
        {
            get { return _phaseConductorCore; }
            set { _phaseConductorCore = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.DeltaUMax")]
        public string DeltaUMax
        {
            get { return _deltaUMax; }
            set { _deltaUMax = value; }
        }

        /// <summary>
        /// Polarity, THDi3 and Sea share the EC.CMP key family; only Polarity among them adds the
        /// Engine flag.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine, ConfigXmlID = "EC.CMP.ATT.Polarity")]
        public string Polarity
        {
            get { return _polarity; }
            set { _polarity = value; }
        }

        /// <summary>
        /// Current pairs Data with Solution and maps to the same ES.DPS key that NetBusbar.Current
        /// uses.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "ES.DPS.LVS.Current")]
        public string Current
        {
            get { return _current; }
            set { _current = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CMP.ATT.THDi3")]
        public string THDi3
        {
            get { return _THDi3; }
            set { _THDi3 = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data, ConfigXmlID = "EC.CMP.ATT.SystemEarthingArrangement")]
        public string Sea
        {
            get { return _sea; }
            set { _sea = value; }
        }

        /// <summary>
        /// Constant code; NetBtsLighting and NetBusbar return the same "WC", so Code alone does not
        /// tell these three types apart.
        /// </summary>
        public override string Code
        {
            get { return "WC"; }
        }


        /// <summary>
        /// Rating shows only in the Solution column and, like Designation and Constitution, has no
        /// configuration key.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Rating
        {
            get { return _rating; }
            set { _rating = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution)]
        public string Designation
        {
            get { return _designation; }
            set { _designation = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution, ConfigXmlID = "SOL.MAN.ATT.Range")]
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution)]
        public string Constitution
        {
            get { return _constitution; }
            set { _constitution = value; }
        }

        #region ICanLockSolution Members

        /// <summary>
        /// Defaults to the text "False" from its field and is flagged Data only.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string IsSolutionLocked
        {
            get { return _isSolutionLocked; }
            set { _isSolutionLocked = value; }
        }

        /// <summary>
        /// Starts empty, shows in the Data column only and has no configuration key.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data)]
        public string ProductSelectionHyperlink
        {
            get { return _productSelectionHyperlink; }
            set { _productSelectionHyperlink = value; }
        }
        #endregion
    }
}
