using Newtonsoft.Json;

namespace JaldeMex.SRP.Integration.SPIM.Models
{
    /// <summary>
    /// Represents the output of List API
    /// </summary>
    public class SPIMObjects
    {
        /// <summary>
        /// The spim status 
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The spim status code 
        /// </summary>
        [JsonProperty("statuscode")]
        public int Statuscode { get; set; }

        /// <summary>
        /// The spim total count 
        /// </summary>
        [JsonProperty("spimTotalObjectCount")]
        public int SpimTotalObjectCount { get; set; }

        /// <summary>
        /// The spim object
        /// </summary>
        [JsonProperty("spimObject")]
        public SpimObject[] SpimObject { get; set; }
    }

    /// <summary>
    /// The output object with the spim object and the relation metadata
    /// </summary>
    public class SpimObject
    {
        /// <summary>
        /// The name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// The client
        /// </summary>
        [JsonProperty("client")]
        public string Client { get; set; }

        /// <summary>
        /// The status
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The start date
        /// </summary>
        [JsonProperty("startDate")]
        public string StartDate { get; set; }

        /// <summary>
        /// The path in the SPIM system
        /// </summary>
        [JsonProperty("path")]
        public string Path { get; set; }

        /// <summary>
        /// THe owner
        /// </summary>
        [JsonProperty("owner")]
        public string Owner { get; set; }

        /// <summary>
        /// THe owner name
        /// </summary>
        [JsonProperty("ownerName")]
        public string OwnerName { get; set; }

        /// <summary>
        /// The date created
        /// </summary>
        [JsonProperty("createdDate")]
        public string CreatedDate { get; set; }

        /// <summary>
        /// The spim object id
        /// </summary>
        [JsonProperty("objectId")]
        public string ObjectId { get; set; }

        /// <summary>
        /// The spim object type
        /// </summary>
        [JsonProperty("objectType")]
        public string ObjectType { get; set; }

        /// <summary>
        /// The date last modified
        /// </summary>
        [JsonProperty("lastModificationDate")]
        public string LastModificationDate { get; set; }

        /// <summary>
        /// The title
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// THe flag indicating whether the object is shared
        /// </summary>
        [JsonProperty("isSharedItem")]
        public bool IsSharedItem { get; set; }

        /// <summary>
        /// the end date
        /// </summary>
        [JsonProperty("endDate")]
        public string EndDate { get; set; }
    }
}
