/*
 * Response holding the product permalink and the variant permalink.
 */
using Newtonsoft.Json;

namespace RenriRix.Data.PartnerApi
{
    public class GetPermalinkResult
    {
        [JsonProperty("ProductPermalink")]
        public string ProductPermalink { get; set; }

        [JsonProperty("VariantPermalink")]
        public string VariantPermalink { get; set; }
    }
}
