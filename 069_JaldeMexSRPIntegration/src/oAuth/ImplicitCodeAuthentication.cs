/*
 * Runs the OAuth implicit flow: the authorize request asks for a token directly, and
 * ImplicitCodeTokenExtractor reads that token from the redirect URI. No exchange step follows, so
 * GetAuthenticationToken returns its input unchanged and GetUser passes it straight to
 * AuthenticationService.User. The client credentials are used only as client_id in the URL.
 */
using RestSharp;
using JaldeMex.SRP.Integration.Authentication;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.Core.Contracts;
using JaldeMex.SRP.Integration.Core.Models;
using JaldeMex.SRP.Integration.oAuth.Contracts;
using JaldeMex.SRP.Integration.oAuth.Models;
using System;
using System.Security;

namespace JaldeMex.SRP.Integration.oAuth
{
    /// <summary>
    /// ImplicitCodeAuthentication class.
    /// </summary>
    /// <seealso cref="JaldeMex.SRP.Integration.oAuth.Contracts.AuthenticationHandler" />
    public class ImplicitCodeAuthentication : AuthenticationHandler
    {
        public ImplicitCodeAuthentication(ApplicationContext applicationContext) : base(applicationContext) { }

        public ImplicitCodeAuthentication(ApplicationContext applicationContext, IAuthenticationServiceFactory authenticationFactory) : base(applicationContext, authenticationFactory) { }

        public ImplicitCodeAuthentication(ApplicationContext applicationContext, AuthenticationService authenticationService) : base(applicationContext, authenticationService) { }

        /// <summary>
        /// Gains the authentication token.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        public override SecureString GetAuthenticationToken(SecureString userId)
        {
            // Returns the same SecureString reference, not a copy. Disposing either one therefore
            // affects the other.
            return userId;
        }

        protected override Uri RequestUri()
        {
            // Same URL layout as the code-grant handler, but with "token" as response_type. A null
            // or empty Language becomes "en".
            return new Uri(string.Format("{0}/authorize?response_type={1}&redirect_uri={2}&client_id={3}&state={4}&currentLanguage={5}", AppHelpers.GetOAuthBaseUrl(ApplicationContext.DeploymentEnvironment), "token", ApplicationContext.RedirectUri, ApplicationContext.ClientCredentials.ClientId, ApplicationContext.State, string.IsNullOrEmpty(ApplicationContext.Language) ? "en" : ApplicationContext.Language));
        }

        protected override SecureString GetUserId(Uri uri)
        {
            ITokenExtractor tokenExtractor = new ImplicitCodeTokenExtractor();
            return tokenExtractor.ExtractToken(uri).ToSecureString();
        }

        public override SecureString GetUser(SecureString userId)
        {
            // Nothing is parsed here: the incoming value is handed to the user lookup as it is.
            return AuthenticationService.User(userId);
        }
    }
}
