namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContract CircuitBreakerCurveSolutions.
    /// </summary>  
    [DataContract]
    public class CircuitBreakerCurveSolutions
    {
        /// <summary>
        /// Serialized names come from the [DataMember] properties, Id and CBProtectionCurve, so
        /// renaming these fields leaves the contract unchanged.
        /// </summary>
        private Guid id;
        CBProtectionCurve cbProtectionCurve;

        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        [DataMember]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets or sets CBProtectionCurve.
        /// </summary>
        [DataMember]
        public CBProtectionCurve CBProtectionCurve
        {
            get { return cbProtectionCurve; }
            set { cbProtectionCurve = value; }
        }
    }
}
