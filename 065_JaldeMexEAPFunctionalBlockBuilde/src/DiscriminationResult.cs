namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContract DiscriminationResult.
    /// </summary>
    [DataContract]
    public class DiscriminationResult
    {
        /// <summary>
        /// Gets or sets Discrimination.
        /// </summary>
        [DataMember]
        public DiscriminationStates Discrimination { get; set; }

        /// <summary>
        /// Gets or sets ILimit.
        /// </summary>
        [DataMember]
        public double ILimit { get; set; }
    }
}
