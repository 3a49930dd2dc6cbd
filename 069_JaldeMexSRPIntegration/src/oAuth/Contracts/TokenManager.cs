using System;
using System.Security;
using Newtonsoft.Json;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.Core.Contracts;
using JaldeMex.SRP.Integration.Core.Models;
using JaldeMex.SRP.Integration.Authentication;

namespace JaldeMex.SRP.Integration.oAuth.Contracts
{
    /// <summary>
    /// Base class for Token Manager.
    /// </summary>
    public abstract class TokenManager : ITokenManager
    {
        private readonly AuthenticationService _authenticationService;
        private readonly ClientCredentials _clientCredentials;

        /// <summary>
        /// Intializes a new instance of <see cref="TokenManager"/>
        /// </summary>
        /// <param name="authenticationService"></param>
        /// <param name="credentials"></param>
        public TokenManager(AuthenticationService authenticationService, ClientCredentials credentials)
        {
            if (authenticationService == null)
            {
                throw new ArgumentNullException("authenticationService");
            }
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            _authenticationService = authenticationService;
            _clientCredentials = credentials;
        }

        /// <summary>
        /// Renews the token with the help of authentication service.
        /// </summary>
        public virtual void RefreshToken()
        {
            // GetToken must return a token here. Its refresh token is exchanged, and the new token
            // is saved through the subclass, so PersistentTokenManager overwrites its file.
            var updatedToken = _authenticationService.RefreshToken(GetToken().RefreshToken, _clientCredentials)?.ConvertToJson();
            if (string.IsNullOrEmpty(updatedToken))
            {
                // When the refresh is refused or conversion yields an empty result nothing is
                // saved, and the previous token remains.
                throw new InvalidOperationException("Unable to convert secureToken to Json");
            }
            SaveToken(updatedToken);
        }

        /// <summary>
        /// protected internal so that BLMAuthentication can store the first token after sign-in.
        /// </summary>
        protected internal abstract void SaveToken(string token);
        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <returns></returns>
        public abstract SecureToken GetToken();
    }
}
