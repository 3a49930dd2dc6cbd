/*
 * Keeps only the latest token, and only in memory. SaveToken parses JSON into a Token, converts it
 * with TokenConverter and stores the result in a field that GetToken returns.
 */
using Newtonsoft.Json;
using JaldeMex.SRP.Integration.Authentication;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.Core.Models;
using JaldeMex.SRP.Integration.oAuth.Contracts;

namespace JaldeMex.SRP.Integration.oAuth
{
    /// <seealso cref="TokenManager" />
    public sealed class MemTokenManager : TokenManager
    {
        /// <summary>
        /// Stays null until SaveToken first runs, so GetToken returns null before then. Each save
        /// replaces the previous token.
        /// </summary>
        private SecureToken _secureToken;

        /// <param name="credentials">The credentials.</param>
        public MemTokenManager(AuthenticationService authenticationService, ClientCredentials credentials) : base(authenticationService, credentials) { }

        /// <summary>
        /// Gets the token.
        /// </summary>
        public override SecureToken GetToken()
        {
            return _secureToken;
        }

        /// <summary>
        /// Saves the token.
        /// </summary>
        /// <param name="jsonToken">The json token.</param>
        protected internal override void SaveToken(string jsonToken)
        {
            var token = JsonConvert.DeserializeObject<Token>(jsonToken);
            _secureToken = TokenConverter.ToSecureToken(token);
        }
    }
}
