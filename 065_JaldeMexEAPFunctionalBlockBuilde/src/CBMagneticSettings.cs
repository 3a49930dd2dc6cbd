namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContract CBMagneticSettings.
    /// </summary>   
    [DataContract]
    public class CBMagneticSettings
    {
        /// <summary>
        /// i2t has only two bools and no value list; short-delay current and time use the flag,
        /// value and selectable-list pattern.
        /// </summary>
        private bool isI2TApplicable;

        /// <summary>
        /// I2T is a separate flag from IsI2TApplicable; the two are set and serialized
        /// independently.
        /// </summary>
        private bool i2T;

        private bool isIShortDelayApplicable;

        /// <summary>
        /// Backs IShortThreshold, while its value list is exposed as IShortDelayValues; serialized
        /// names follow the properties.
        /// </summary>
        private double iShortDelay;

        /// <summary>
        /// Both value lists start null and are filled only by a setter or by deserialization, so
        /// check them before enumerating.
        /// </summary>
        private Collection<double> iShortDelayValues;

        private bool isTShortDelayApplicable;

        private double tShortDelay;

        private Collection<double> tShortDelayValues;

        /// <summary>
        /// Gets or Sets a value indicating whether i2t is applicable.
        /// </summary>
        [DataMember]
        public bool IsI2TApplicable
        {
            get { return isI2TApplicable; }
            set { isI2TApplicable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsI2T settings is applicable.
        /// </summary>
        [DataMember]
        public bool I2T
        {
            get { return i2T; }
            set { i2T = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IIShort delay settings is applicable.
        /// </summary>
        [DataMember]
        public bool IsIShortDelayApplicable
        {
            get { return isIShortDelayApplicable; }
            set { isIShortDelayApplicable = value; }
        }

        /// <summary>
        /// Gets or sets IIShortThershold.
        /// </summary>
      [DataMember]
        public double IShortThreshold
        {
            get { return iShortDelay; }
            set { iShortDelay = value; }
        }

        /// <summary>
        /// Gets or sets IShortValues.
        /// </summary>
       [DataMember]
        public Collection<double> IShortDelayValues
        {
            get { return iShortDelayValues; }
            set { iShortDelayValues = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ITShortDelay is applicable.
        /// </summary>
       [DataMember]
        public bool IsTShortDelayApplicable
        {
            get { return isTShortDelayApplicable; }
            set { isTShortDelayApplicable = value; }
        }

        /// <summary>
        /// Gets or sets TShortDelay.
        /// </summary>
       [DataMember]
        public double TShortDelay
        {
            get { return tShortDelay; }
            set { tShortDelay = value; }
        }

        /// <summary>
        /// Gets or sets TShortDelayValues.
        /// </summary>
       [DataMember]
        public Collection<double> TShortDelayValues
        {
            get { return tShortDelayValues; }
            set { tShortDelayValues = value; }
        }
    }
}
