using Newtonsoft.Json;

namespace JaldeMex.SRP.Integration.oAuth.Models
{
    /// <summary>
    /// Represents the details pertaining to  a User.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
         [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
         [JsonProperty("email")]
        public string Email { get; set; }
        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
         [JsonProperty("firstName")]
        public string FirstName { get; set; }
        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
         [JsonProperty("lastName")]
        public string LastName { get; set; }
    }     

}
