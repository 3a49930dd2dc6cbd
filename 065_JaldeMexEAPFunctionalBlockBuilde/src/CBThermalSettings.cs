namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContract CBThermalSettings.
    /// </summary>  
    [DataContract]
    public class CBThermalSettings
    {
        /// <summary>
        /// Long-delay current and time each pair an applicability flag with a chosen value and a
        /// list of selectable values.
        /// </summary>
        private bool isILongDelayApplicable;

        /// <summary>
        /// Backs ILongThreshold; the contract uses the property name.
        /// </summary>
        private double iLongDelay;

        /// <summary>
        /// Value lists start null and stay null unless they are set or present in serialized data.
        /// </summary>
        private Collection<double> iLongDelayValues;

        private bool isTLongDelayApplicable;

        private double tLongDelay;

        private Collection<double> tLongDelayValues;

        /// <summary>
        /// Gets or sets a value indicating whether ILongDelay settings is applicable.
        /// </summary>
         [DataMember]
        public bool IsILongDelayApplicable
        {
            get { return isILongDelayApplicable; }
            set { isILongDelayApplicable = value; }
        }

        /// <summary>
        /// Gets or sets ILongThreshold.
        /// </summary>
        [DataMember]
        public double ILongThreshold
        {
            get { return iLongDelay; }
            set { iLongDelay = value; }
        }
        
        /// <summary>
        /// Gets or sets ILongDelayValues.
        /// </summary>
        [DataMember]
        public Collection<double> ILongDelayValues
        {
            get { return iLongDelayValues; }
            set { iLongDelayValues = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether TLongDelay is applicable.
        /// </summary>
        [DataMember]
        public bool IsTLongDelayApplicable
        {
            get { return isTLongDelayApplicable; }
            set { isTLongDelayApplicable = value; }
        }

        /// <summary>
        /// Gets or sets TLongDelay.
        /// </summary>
         [DataMember]
        public double TLongDelay
        {
            get { return tLongDelay; }
            set { tLongDelay = value; }
        }

        /// <summary>
        /// Gets or sets TLongDelayValues.
        /// </summary>
        [DataMember]
        public Collection<double> TLongDelayValues
        {
            get { return tLongDelayValues; }
            set { tLongDelayValues = value; }
        }
    }
}
