/*
 * Product data response held as a list, with a lookup of one product by its reference GUID.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace RenriRix.Data.PartnerApi
{
    public class GetProductDatasResult : List<GetProductDataProduct>
    {
        public GetProductDataProduct GetProduct(string refGuid)
        {
            // Returns the first product whose Id matches exactly, skipping null entries, or null
            // when none matches.
            return this.FirstOrDefault(pd => pd?.ReferenceGuid == refGuid);
        }
    }

    public class GetProductDataProduct
    {
        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Id")]
        public string ReferenceGuid { get; set; }

        [JsonProperty("DalneNexCode")]
        public string DalneNexProductCode { get; set; }

        [JsonProperty("QpdId")]
        public string QpdId { get; set; }

        [JsonProperty("Permalink")]
        public string Permalink { get; set; }
    }
}
