/*
 * Runs the OAuth authorization-code flow on top of AuthenticationHandler, using the
 * ApplicationContext and AuthenticationService that the base class holds. RequestUri builds an
 * authorize URL that asks for a code, and GetUserId pulls a value out of the redirect URI with
 * AuthorizeCodeTokenExtractor. GetAuthenticationToken sends its input, together with the client
 * credentials, to AuthenticationService.Token. GetUser calls GetAuthenticationToken, reads the
 * result as JSON and looks the user up with the access token.
 */
using Newtonsoft.Json;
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
    /// AuthorizeCodeGrantAuthentication class.
    /// </summary>
    /// <seealso cref="JaldeMex.SRP.Integration.oAuth.Contracts.AuthenticationHandler" />
    public class AuthorizeCodeGrantAuthentication : AuthenticationHandler
    {
        public AuthorizeCodeGrantAuthentication(ApplicationContext applicationContext) : base(applicationContext) { }

        public AuthorizeCodeGrantAuthentication(ApplicationContext registrationParameters, IAuthenticationServiceFactory authenticationFactory) : base(registrationParameters, authenticationFactory) { }

        public AuthorizeCodeGrantAuthentication(ApplicationContext registrationParameters, AuthenticationService authenticationService) : base(registrationParameters, authenticationService) { }

        /// <summary>
        /// Gains the authentication token.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        public override SecureString GetAuthenticationToken(SecureString userId)
        {
            // Sends both the userId value and the client credentials to the service. GetUser
            // expects the SecureString that comes back to hold JSON that deserializes into a
            // Token.
            return AuthenticationService.Token(userId, ApplicationContext.ClientCredentials);
        }

        protected override Uri RequestUri()
        {
            // Asks for response_type "code", so the redirect carries a code to exchange rather
            // than a token; an empty or null Language falls back to "en".
            return new Uri(string.Format("{0}/authorize?response_type={1}&redirect_uri={2}&client_id={3}&state={4}&currentLanguage={5}", AppHelpers.GetOAuthBaseUrl(ApplicationContext.DeploymentEnvironment), "code", ApplicationContext.RedirectUri, ApplicationContext.ClientCredentials.ClientId, ApplicationContext.State, string.IsNullOrEmpty(ApplicationContext.Language) ? "en" : ApplicationContext.Language));
        }

        protected override SecureString GetUserId(Uri uri)
        {
            ITokenExtractor tokenExtractor = new AuthorizeCodeTokenExtractor();
            // The AuthorizeCodeTokenExtractor decides which part of the redirect URI is taken. The
            // plain string is wrapped in a SecureString before it is returned.
            return tokenExtractor.ExtractToken(uri).ToSecureString();
        }

        public override SecureString GetUser(SecureString userId)
        {
            // Makes a new call to the token endpoint every time GetUser runs. The SecureString is
            // unwrapped to plain text so Json.NET can deserialize it.
            Token token = JsonConvert.DeserializeObject<Token>(StringExtensions.UnWrap(GetAuthenticationToken(userId)));
            // Only the access token from the parsed Token goes on to the user lookup, not the
            // userId that came in.
            return AuthenticationService.User(token.AccessToken.ToSecureString());
        }

    }
}
