/*
 * Request that pages product data by reference GUIDs, starting at From.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenriRix.Data.PartnerApi
{
    public class GetProductDatasArgs
    {
        [JsonProperty("From")]
        public int From { get; set; }

        /// <summary>
        /// Derived from the set, so adding the same GUID twice does not raise Size.
        /// </summary>
        [JsonProperty("Size")]
        public int Size => ProductReferenceGuids.Count;

        [JsonProperty("ProductIds")]
        public HashSet<string> ProductReferenceGuids { get; set; } = new HashSet<string>();
    }
}
