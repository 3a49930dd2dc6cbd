using Newtonsoft.Json;

namespace JaldeMex.SRP.Integration.Core.Models
{
    /// <summary>
    /// Represents the authorization token object
    /// </summary>
    internal sealed class Token
    {
        /// <summary>
        /// The access token property.
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// The refresh token property.
        /// </summary>
        [JsonProperty(("refresh_token"))]
        public string RefreshToken { get; set; }

        /// <summary>
        /// The expires in property.
        /// </summary>
        [JsonProperty("expires_in")]
        public string ExpiresIn { get; set; }

        /// <summary>
        /// The token type property.
        /// </summary>
        [JsonProperty("token_type")]
        public string TokenType { get; set; }
    }
}
