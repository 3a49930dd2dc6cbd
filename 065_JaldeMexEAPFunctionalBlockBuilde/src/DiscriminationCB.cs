namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// DataContract DiscriminationCB.
    /// </summary>   
    [DataContract]
    public class DiscriminationCB
    {
        /// <summary>
        /// Gets or sets Designation.
        /// </summary>
        [DataMember]
        public string Designation { get; set; }

        /// <summary>
        /// Gets or sets Limit.
        /// </summary>
        [DataMember]
        public string Limit { get; set; }

        /// <summary>
        /// Gets or sets Protection.
        /// </summary>
        [DataMember]
        public string Protection { get; set; }

         /// <summary>
        /// Gets or sets Range.
        /// </summary>
         [DataMember]
         public string Range { get; set; }

         /// <summary>
         /// Gets or sets RatingRange.
         /// </summary>
         [DataMember]
         public string RatingRange { get; set; }
    }
}
