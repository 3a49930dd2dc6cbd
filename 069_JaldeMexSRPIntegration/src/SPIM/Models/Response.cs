using Newtonsoft.Json;

namespace JaldeMex.SRP.Integration.SPIM.Models
{
    /// <summary>
    /// The response object for project.
    /// </summary>
    public class Response
    {
        /// <summary>
        /// Gets or sets the Status.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the ObjectId.
        /// </summary>
        [JsonProperty("objectId")]
        public string ObjectId { get; set; }

        /// <summary>
        /// Gets or sets the Message.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the Statuscode.
        /// </summary>
        [JsonProperty("statuscode")]
        public int Statuscode { get; set; }
    }
}
