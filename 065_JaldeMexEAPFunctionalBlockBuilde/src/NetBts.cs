/*
 * Wiring component whose properties fall into two groups. The inputs the calculation needs are
 * mostly Data plus Engine with ConfigXmlIDs. The outputs for the generated object are tagged
 * CalcResult or Solution. Length sits in both groups and carries all four flags. Its Code is the
 * same WD as NetDirectLink's, so Code alone cannot tell the two apart.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Also implements IManualControllable, which NetDirectLink does not.
    /// </summary>
    [Serializable()]
    public class NetBts : WiringComponent, IManualControllable
    {
        ////**********************需要用到的计算属性begin***************************//
        public override string Code
        {
            get
            {
                return "WD";
            }
        }

        private string _phaseConductorCore = "";
        ///活动属性
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.DC.ATT.PhaseConductorCore"

            )]
        public string PhaseConductorCore
        {

            get { return this._phaseConductorCore; }
            set { this._phaseConductorCore = value; }
        }

        /// <summary>
        /// Carries Data only, without Engine, and uses the same ConfigXmlID as
        /// NetDirectLink.ComponentChoice.
        /// </summary>
        private string _componentChoice = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data,
            ConfigXmlID = "EC.CMP.ATT.ComponentChangeChoice"
            )]
        public string ComponentChoice
        {
            get { return this._componentChoice; }
            set { this._componentChoice = value; }
        }

        /// <summary>
        /// Starts as string.Empty while most neighbours start as ""; the two values are equal.
        /// </summary>
        private string _sizingCurrentChoice = string.Empty;
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
              ConfigXmlID = "EC.DC.ATT.SizingCurrentChoice")]
        public string SizingCurrentChoice
        {
            get { return this._sizingCurrentChoice; }
            set { this._sizingCurrentChoice = value; }
        }

        /// <summary>
        /// The property RequestedIp and the field _requestedIP differ only in letter case; the
        /// ConfigXmlID keeps RequestedIP.
        /// </summary>
        private string _requestedIP = "";
        [EcodialProperty(
           Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
           ConfigXmlID = "EC.BTS.ATT.RequestedIP"
           )]
        public string RequestedIp
        {
            get { return this._requestedIP; }
            set { this._requestedIP = value; }
        }

        private string _requestedIk = "";
        ///活动属性
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.BTS.ATT.RequestedIk"
            )]
        public string RequestedIk
        {
            get { return this._requestedIk; }
            set { this._requestedIk = value; }
        }


        private string _ambientTemp = "";
        ///活动属性
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.BTS.ATT.AmbientTemperatureAir"
            )]
        public string AmbientTemperatureAir
        {
            get { return this._ambientTemp; }
            set { this._ambientTemp = value; }
        }

        /// <summary>
        /// Uses the same ConfigXmlID, EC.CMP.ATT.THDi3, as the motor's Thdi3.
        /// </summary>
        private string _thdi3 = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.CMP.ATT.THDi3"
            )]
        public string Thdi3
        {
            get { return this._thdi3; }
            set { this._thdi3 = value; }
        }

        /// <summary>
        /// Uses EC.DC.ATT.DeltaUMax, not the EC.ALO ID used by the motor's DeltaUMax.
        /// </summary>
        private string _deltaUMax = "";
        ///活动
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.DC.ATT.DeltaUMax"
            )]
        public string DeltaUMax
        {
            get { return this._deltaUMax; }
            set { this._deltaUMax = value; }
        }

        private string _coordination = string.Empty;
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.BTS.ATT.CoordinationWithCircuitBreaker"
            )]
        public string CoordinationWithCircuitBreaker
        {
            get { return this._coordination; }
            set { this._coordination = value; }
        }

        private string _kUser = string.Empty;
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.DC.ATT.KUser"
            )]
        public string KUser
        {
            get { return this._kUser; }
            set { this._kUser = value; }
        }
        //**********************需要用到的计算属性end***************************//

        //**********************可输出到生成对象的属性begin***************************//


        private string _length = "";
        /// <summary>
        /// The only property here with all four flags (Data, CalcResult, Solution and Engine), so a
        /// filter on any one of those flags includes it.
        /// </summary>
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.DC.ATT.Length"
            )]
        public string Length
        {
            get { return this._length; }
            set { this._length = value; }
        }

        /// <summary>
        /// Iz and Deltau carry only CalcResult and have no ConfigXmlID.
        /// </summary>
        private string _iz = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.CalcResult
            )]
        public string Iz
        {
            get { return this._iz; }
            set { this._iz = value; }
        }

        private string _deltau = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.CalcResult
            )]
        public string Deltau
        {
            get { return this._deltau; }
            set { this._deltau = value; }
        }

        /// <summary>
        /// Rating is Solution only, while Designation and Constitution add Data. Range is the only
        /// one of these with an ID, and that ID uses the SOL.MAN prefix.
        /// </summary>
        private string _rating = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Solution
            )]
        public string Rating
        {
            get { return this._rating; }
            set { this._rating = value; }
        }

        private string _designation = "";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution
            )]
        public string Designation
        {
            get { return this._designation; }
            set { this._designation = value; }
        }

        private string _range = string.Empty;
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution,
            ConfigXmlID = "SOL.MAN.ATT.Range"
            )]
        public string Range
        {
            get { return this._range; }
            set { this._range = value; }
        }

        private string _constitution = string.Empty;
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution
            )]
        public string Constitution
        {
            get { return this._constitution; }
            set { this._constitution = value; }
        }

        /// <summary>
        /// Held as text, not a bool. The default "False" matches what bool.ToString() gives for
        /// false, so readers must compare or parse strings.
        /// </summary>
        private string _isSolutionLocked = "False";
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data
            )]
        public string IsSolutionLocked
        {
            get { return this._isSolutionLocked; }
            set { this._isSolutionLocked = value; }
        }

        /// <summary>
        /// Carries Data only, has no ConfigXmlID and starts empty.
        /// </summary>
        private string _productSelectionHyperlink = string.Empty;
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data
            )]
        public string ProductSelectionHyperlink
        {
            get { return this._productSelectionHyperlink; }
            set { this._productSelectionHyperlink = value; }
        }
        //**********************可输出到生成对象的属性end***************************//

    }
}
