using System.Security;
using Newtonsoft.Json;

namespace JaldeMex.SRP.Integration.Core.Models
{
    /// <summary>
    /// Represents the authorization token object with security for the underlying properties
    /// </summary>
    public sealed class SecureToken
    {

    /// <summary>
    /// The access token property.
    /// </summary>
        public SecureString AccessToken { get; set; }

    /// <summary>
    /// The refresh token property.
    /// </summary>
        public SecureString RefreshToken { get; set; }

    /// <summary>
    /// The token type property.
    /// </summary>
        public SecureString TokenType { get; set; }

    /// <summary>
    /// The expires in property.
    /// </summary>
        public SecureString ExpiresIn { get; set; }

        /// <summary>
        /// Serializes through the plain Token, so the JSON carries the snake_case names such as
        /// access_token and holds the secrets as plain text.
        /// </summary>
        internal string ConvertToJson() {
            return  JsonConvert.SerializeObject(TokenConverter.ToToken(this));
        }
    }
}
