/*
 * Carries a cloud product's identifiers and references under explicit JSON names. CloudData
 * attributes mark the QPD IDs and the permalink with a CloudDataType and a field name. The
 * DalneNex token and its authentication scheme are carried as internal properties.
 */
using RenriRix.Attributes;
using RenriRix.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenriRix.Data.Cloud
{
    public class ProductDataCloud
    {
        [CloudData(Enums.CloudDataType.Product, "QpdId")]
        [JsonProperty("ProductQpdId")]
        public string ProductID { get; set; }

        [CloudData(Enums.CloudDataType.Variant, "QpdId")]
        [JsonProperty("VariantQpdId")]
        public string VariantID { get; set; }

        [JsonProperty("Code")]
        public virtual string Code { get; set; }

        /// <summary>
        /// A uint is never null, so the ignore setting never applies and 0 is written as well.
        /// </summary>
        [JsonProperty("PartClassId", NullValueHandling = NullValueHandling.Ignore)]
        public uint PartClassID { get; set; }

        [JsonProperty("IsFamilyInsert")]
        public bool IsFamilyInsert { get; set; }

        /// <summary>
        /// Product_Reference_GUID:ID
        /// </summary>
        [JsonProperty("ProductRef")]
        public string ProductReference { get; set; }

        [JsonProperty("VariantRef")]
        public string VariantReference { get; set; }

        [JsonProperty("ManufacturerRef")]
        public string ManufacturerReference { get; set; }

        [JsonProperty("AttachmentRef"), Obsolete("Use ProductRef and ZIP download instead.")]
        public string AttachmentReference { get; set; }


        [JsonProperty("RfaRef"), Obsolete("Use ProductRef and ZIP download instead.")]
        public List<string> RfaAttachmentRefs { get; set; }

        [CloudData(Enums.CloudDataType.Product, "Permalink")]
        [JsonProperty("Permalink")]
        public string Permalink { get; set; }

        /// <summary>
        /// Serialized even though it is internal, because Newtonsoft includes non-public members
        /// that carry JsonProperty.
        /// </summary>
        [JsonProperty("DalneNexToken")]
        internal string DalneNexToken { get; set; }
        [JsonProperty("DalneNexAuthenticationScheme")]
        internal string DalneNexTokenSchema { get; set; }
    }
}
