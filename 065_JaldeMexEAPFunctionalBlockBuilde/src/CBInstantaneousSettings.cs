namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContract CBInstantaneousSettings.
    /// </summary>  
    [DataContract]
    public class CBInstantaneousSettings
    {
        /// <summary>
        /// Current and time each follow one pattern: an applicability flag, the chosen value, and
        /// the list of values that can be chosen.
        /// </summary>
        private bool isIInstantaneousApplicable;

        /// <summary>
        /// Serialized under the property name IInstantaneousThreshold, not under the field name.
        /// </summary>
        private double iInstantaneous;

        /// <summary>
        /// Value lists are never created here; they stay null until set, and a deserialized object
        /// that lacks the member also leaves them null.
        /// </summary>
        private Collection<double> iInstantaneousValues;

        private bool isTInstantaneousApplicable;

        private double tInstantaneous;

        private Collection<double> tInstantaneousValues;

        /// <summary>
        /// Gets or sets a value indicating whether IIntantaneous is applicable.
        /// </summary>
        [DataMember]
        public bool IsIInstantaneousApplicable
        {
          get { return isIInstantaneousApplicable; }
          set { isIInstantaneousApplicable = value; }
        }

        /// <summary>
        /// Gets or sets for IIntantaneousThreshold.
        /// </summary>
        [DataMember]
        public double IInstantaneousThreshold
        {
            get { return iInstantaneous; }
            set { iInstantaneous = value; }
        }
        
        /// <summary>
        /// Gets or sets IIntantaneousValues.
        /// </summary>
         [DataMember]
        public Collection<double> IInstantaneousValues
        {
            get { return iInstantaneousValues; }
            set { iInstantaneousValues = value; }
        }

        /// <summary>
        /// Gets or sets value indicating whether TIntantaneousImmediate is applicable.
        /// </summary>
       [DataMember]
        public bool IsTInstantaneousApplicable
        {
            get { return isTInstantaneousApplicable; }
            set { isTInstantaneousApplicable = value; }
        }

        /// <summary>
        /// Gets or sets TIntantaneousImmediate.
        /// </summary>
       [DataMember]
        public double TInstantaneousDelay
        {
            get { return tInstantaneous; }
            set { tInstantaneous = value; }
        }

        /// <summary>
        /// Gets or sets TIntantaneousValues.
        /// </summary>
       [DataMember]
        public Collection<double> TInstantaneousValues
        {
            get { return tInstantaneousValues; }
            set { tInstantaneousValues = value; }
        }
    }
}
