using Newtonsoft.Json;

namespace JaldeMex.SRP.Integration.SPIM.Models
{
    /// <summary>
    /// Access control entry used when sharing an object.
    /// </summary>
    public class ShareObjectAcl
    {
        /// <summary>
        /// Gets or sets the UserName.
        /// </summary>
        [JsonProperty("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the Permission.
        /// </summary>
        [JsonProperty("permission")]
        public string[] Permission { get; set; }
    }
}
