namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContract CBProtectionCurve.
    /// </summary>  
    [DataContract]
    public class CBProtectionCurve
    {
        /// <summary>
        /// Point lists and settings are not created here, so a curve deserialized without them has
        /// null members; list order is kept as serialized.
        /// </summary>
        private List<CBProtectionCurvePoint> highPoints;

        private List<CBProtectionCurvePoint> lowPoints;

        private CBProtectionFunctionSettings settings;

        /// <summary>
        /// Gets or sets the highPoints between the lithig and nominal points
        /// </summary>
        [DataMember]
        public List<CBProtectionCurvePoint> HighPoints
        {
            get { return highPoints; }
            set { highPoints = value; }
        }

        /// <summary>
        /// Gets or sets the LowPoints between the lithig and nominal points
        /// </summary>
        [DataMember]
        public List<CBProtectionCurvePoint> LowPoints
        {
            get { return lowPoints; }
            set { lowPoints = value; }
        }

        /// <summary>
        /// Gets or sets settings.
        /// </summary>
        [DataMember]
        public CBProtectionFunctionSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }
    }
}
