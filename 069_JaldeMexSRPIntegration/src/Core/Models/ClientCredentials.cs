using System;
using System.Security;

namespace JaldeMex.SRP.Integration.Core.Models
{
    /// <summary>
    /// Credential model containing id and secret information for the SDK 
    /// </summary>
    public class ClientCredentials
    {
        /// <summary>
        /// Gets or sets the client id 
        /// </summary>
        public string ClientId { get;  set; }
        /// <summary>
        /// Gets or sets the client secret 
        /// </summary>
        public SecureString ClientSecret { get; set; }
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="clientId">Required : Input of type string</param>
        /// <param name="clientSecret">Required : Input of type SecureString</param>
        public ClientCredentials(string clientId, SecureString clientSecret)
        {
            // Empty strings are rejected with ArgumentNullException as well as null.
            if (string.IsNullOrEmpty(clientId))
                throw new ArgumentNullException(nameof(clientId));

            // The secret is unwrapped only to test for emptiness; a null clientSecret fails inside
            // UnWrap rather than with this check.
            if (string.IsNullOrEmpty(clientSecret.UnWrap()))
                throw new ArgumentNullException(nameof(clientSecret));

           
            ClientId = clientId;
            ClientSecret = clientSecret;
        }
    }
}
