namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContract CBProtectionCurvePoint.
    /// </summary>   
    [DataContract]
    public class CBProtectionCurvePoint
    {
        /// <summary>
        /// No unit is fixed here; both coordinates default to 0 when a point is created or when a
        /// member is missing from serialized data.
        /// </summary>
        private double x;

        private double y;

        /// <summary>
        /// Gets or sets X.
        /// </summary>
        [DataMember]
        public double X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets Y.
        /// </summary>
        [DataMember]
        public double Y
        {
            get { return y; }
            set { y = value; }
        }
    }
}
