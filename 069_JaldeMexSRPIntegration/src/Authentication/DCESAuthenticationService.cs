using System;
using System.Net;
using System.Security;
using Newtonsoft.Json;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.Core.Models;
using JaldeMex.SRP.Integration.REST;
using JaldeMex.SRP.Integration.Core.Contracts;

namespace JaldeMex.SRP.Integration.Authentication
{
    /// <summary>
    /// Provides methods to support the Authentication service.
    /// </summary>
    class DCESAuthenticationService:AuthenticationService
    {
        #region methods

        /// <summary>
        /// Gets the access token with the provided token and credentials.
        /// </summary>
        /// <param name="token">security token</param>
        /// <param name="credentials">client credentials</param>
        /// <returns>Returns the secure token.</returns>
        public override SecureString Token(SecureString token, ClientCredentials credentials)
        {
            // Returns null on any status other than 200 OK, so HTTP errors reach callers as null
            // rather than as exceptions.
            return GetToken(token, credentials);            
        }
        
        /// <summary>
        /// Gets the user information with provided token.
        /// </summary>
        /// <param name="token">security token</param>
        /// <returns>Return the user information.</returns>
        public override SecureString User(SecureString token)
        {
            var response = _authenticationService.GetUser(token);
            // Only 200 counts as success, and the body of any other response is discarded.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }
            return response.Content.ToSecureString();

        }
        
        /// <summary>
        /// Gets the access token with the provided refresh token and credentials.
        /// </summary>
        /// <param name="refreshToken"></param>
        /// <param name="credentials"></param>
        /// <returns></returns>
        public override SecureToken RefreshToken(SecureString refreshToken, ClientCredentials credentials)
        {
            // Only 200 counts as success. The body is then deserialised as Token, and null is
            // also returned when that yields null.
            var response = _authenticationService.RefreshToken(refreshToken, credentials);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }
            var responseToken = JsonConvert.DeserializeObject<Token>(response.Content);
            if (responseToken == null)
            {
                return null;
            }
            return TokenConverter.ToSecureToken(responseToken);            
        }

        #endregion methods

        #region constructor
        /// <summary>
        /// Initializes a new instance of <see cref="DCESAuthenticationService"/> with uri.
        /// </summary>
        /// <param name="baseUrl">uri</param>
        public DCESAuthenticationService(string baseUrl)
        {
            // The factory always passes "{oauth base}/api/{version}", so an empty or non-HTTP base
            // URL fails here at construction.
            if (string.IsNullOrEmpty(baseUrl))
            {
                throw new ArgumentNullException("baseUrl");
            }

            if (!baseUrl.IsValidHttpUrl())
            {
                // The parameter name is passed as the exception message.
                throw new ArgumentException("baseUrl");
            }
            _authenticationService = new PACEAuthenticationService(baseUrl);
        }
        #endregion constructor

        #region fields
        private readonly PACEAuthenticationService _authenticationService;
        #endregion fields

        #region non public methods
        private SecureString GetToken(SecureString token, ClientCredentials credentials)
        {
            var response=_authenticationService.GetToken(token, credentials);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }
            return response.Content.ToSecureString();
        }
        #endregion non public methods  



    }
}
