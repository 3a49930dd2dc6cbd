/*
 * Groups the thermal, magnetic and instantaneous setting objects of one circuit-breaker protection
 * function into a single data contract, each held in a private field behind a serialized property.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContract CBProtectionFunctionSettings.
    /// </summary> 
    [DataContract]
    public class CBProtectionFunctionSettings
    {
        /// <summary>
        /// No field is initialised, so each settings group stays null until a caller or the
        /// deserializer assigns it.
        /// </summary>
        private CBThermalSettings cbThermalSettings;

        private CBMagneticSettings cbMagneticSettings;

        private CBInstantaneousSettings cbInstantaneousSettings;

        /// <summary>
        /// Gets or sets CBThermalSettings.
        /// </summary>
        [DataMember]
        public CBThermalSettings CBThermalSettings
        {
            get { return cbThermalSettings; }
            set { cbThermalSettings = value; }
        }

        /// <summary>
        /// Gets or sets CBMagneticSettings.
        /// </summary>
        [DataMember]
        public CBMagneticSettings CBMagneticSettings
        {
            get { return cbMagneticSettings; }
            set { cbMagneticSettings = value; }
        }

        /// <summary>
        /// Gets or sets CBInstantaneousSettings.
        /// </summary>
        [DataMember]
        public CBInstantaneousSettings CBInstantaneousSettings
        {
            get { return cbInstantaneousSettings; }
            set { cbInstantaneousSettings = value; }
        }
    }
}
