/*
 * Holds network-wide settings as string properties, each starting empty and stored exactly as
 * given, with no parsing or checks. Every property carries the Data and Engine display flags plus
 * a ConfigXmlID. Unlike the component bases, the class is concrete, yet it still supplies its own
 * DerivedTypes hook for the data contract serializer.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// KnownType names the private static DerivedTypes method below. The serializer looks it up by
    /// that name, so the string and the method name must stay in step.
    /// </summary>
    [Serializable()]
    [KnownType("DerivedTypes")]
    public class ElectricalDistributionNetwork:NetComponent
    {
        /// <summary>
        /// The setters accept null as well as text, so a reader cannot count on a non-null value
        /// after assignment.
        /// </summary>
        private string _frequency=string.Empty ;
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.NET.ATT.Frequency"
        )]
        public string Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }


        /// <summary>
        /// TargetCosPhi and the compensation threshold look numeric but stay strings here; nothing
        /// in this class converts them.
        /// </summary>
        private string _targetCosPhi = string.Empty;
        [EcodialProperty(
              Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.NET.ATT.TargetCosPhi")]
        public string TargetCosPhi
        {
            get { return _targetCosPhi; }
            set { _targetCosPhi = value; }
        }


        private string _reactivePowerForCompensationThreshold = string.Empty;
        [EcodialProperty(
             Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
   ConfigXmlID = "EC.NET.ATT.ReactivePowerForCompensationThreshold")]
        public string ReactivePowerForCompensationThreshold
        {
            get { return _reactivePowerForCompensationThreshold; }
            set { _reactivePowerForCompensationThreshold = value; }
        }
        /// <summary>
        /// This ConfigXmlID uses the EC.ED prefix, while every other property in this class uses
        /// EC.NET.
        /// </summary>
        private string _switchgearIsCascadingAllowed = string.Empty;
        [EcodialProperty(
             Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
    ConfigXmlID = "EC.ED.ATT.SwitchgearIsCascadingAllowed")]
       

        public string SwitchgearIsCascadingAllowed
        {
            get { return _switchgearIsCascadingAllowed; }
            set { _switchgearIsCascadingAllowed = value; }
        }
        /// <summary>
        /// The ID spells CSA in capitals while the property says Csa; neither name is derived from
        /// the other.
        /// </summary>
        private string _cablesMaxCsaRequested = string.Empty;
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
           ConfigXmlID = "EC.NET.ATT.CablesMaxCSARequested")]
        public string CablesMaxCsaRequested
        {
            get { return _cablesMaxCsaRequested; }
            set { _cablesMaxCsaRequested = value; }
        }
        private string _cablesNeutralPhaseCsaRequested = string.Empty;
        [EcodialProperty(
          Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
          ConfigXmlID = "EC.NET.ATT.CablesNeutralPhaseCSARequested")]

        public string CablesNeutralPhaseCsaRequested
        {
            get { return _cablesNeutralPhaseCsaRequested; }
            set { _cablesNeutralPhaseCsaRequested = value; }
        }

        /// <summary>
        /// Air and ground ambient temperatures are separate settings with separate IDs; setting one
        /// leaves the other untouched.
        /// </summary>
        private string _cablesAirAmbientTemperature = string.Empty;
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.NET.ATT.CablesAirAmbientTemperature")]

        public string CablesAirAmbientTemperature
        {
            get { return _cablesAirAmbientTemperature; }
            set { _cablesAirAmbientTemperature = value; }
        }

        private string _cablesGroundAmbientTemperature = string.Empty;
        [EcodialProperty(
         Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
         ConfigXmlID = "EC.NET.ATT.CablesGroundAmbientTemperature"
     )]

        public string CablesGroundAmbientTemperature
        {
            get { return _cablesGroundAmbientTemperature; }
            set { _cablesGroundAmbientTemperature = value; }
        }
        /// <summary>
        /// CablesMaxDeltaU is independent of the four per-load-kind DeltaU limits below, and each
        /// has its own field and ID.
        /// </summary>
        private string _cablesMaxDeltaU = string.Empty;
        [EcodialProperty(
         Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
         ConfigXmlID = "EC.NET.ATT.CablesMaxDeltaU"
     )]

        public string CablesMaxDeltaU
        {
            get { return _cablesMaxDeltaU; }
            set { _cablesMaxDeltaU = value; }
        }
        /// <summary>
        /// The backing field is named for a default sizing current, while the property and the
        /// ConfigXmlID both say SizingCurrentChoice.
        /// </summary>
        private string _cablesDefaultSizingCurrent = string.Empty;
        [EcodialProperty(
    Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
    ConfigXmlID = "EC.NET.ATT.SizingCurrentChoice"
)]
        public string CablesSizingCurrentChoice
        {
            get { return _cablesDefaultSizingCurrent; }
            set { _cablesDefaultSizingCurrent = value; }
        }
        /// <summary>
        /// PassiveLoads, Sockects, Lightings and Motors each get their own DeltaU limit, and all
        /// four start empty.
        /// </summary>
        private string _passiveLoadsMaxDeltaU = string.Empty;
        [EcodialProperty(
              Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
              ConfigXmlID = "EC.NET.ATT.PassiveLoadsMaxDeltaU"
          )]
        public string PassiveLoadsMaxDeltaU
        {
            get { return _passiveLoadsMaxDeltaU; }
            set { _passiveLoadsMaxDeltaU = value; }
        }
        private string _sockectsMaxDeltaU = string.Empty;
        [EcodialProperty(
              Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
              ConfigXmlID = "EC.NET.ATT.SockectsMaxDeltaU"
          )]
        public string SockectsMaxDeltaU
        {
            get { return _sockectsMaxDeltaU; }
            set { _sockectsMaxDeltaU = value; }
        }

        private string _lightingsMaxDeltaU = string.Empty;
        [EcodialProperty(
            Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
            ConfigXmlID = "EC.NET.ATT.LightingsMaxDeltaU"
        )]
        public string LightingsMaxDeltaU
        {
            get { return _lightingsMaxDeltaU; }
            set { _lightingsMaxDeltaU = value; }
        }

        private string _motorsMaxDeltaU = string.Empty;
        [EcodialProperty(
        Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine,
        ConfigXmlID = "EC.NET.ATT.MotorsMaxDeltaU"
    )]
        public string MotorsMaxDeltaU
        {
            get { return _motorsMaxDeltaU; }
            set { _motorsMaxDeltaU = value; }
        }
        /// <summary>
        /// Asks ReflectionUtility for the subclasses of this type in the executing assembly and
        /// turns that sequence into the array the serializer expects.
        /// </summary>
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(ElectricalDistributionNetwork), Assembly.GetExecutingAssembly()).ToArray();
        }
        /// <summary>
        /// Returns a single space rather than a letter code such as the motor's MA or the wiring
        /// classes' WD.
        /// </summary>
        public override string Code
        {
            get { return " "; }
        }
    }
}
