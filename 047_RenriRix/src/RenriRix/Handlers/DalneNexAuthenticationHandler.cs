using System.Net;
using RenriRix.Interfaces;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Sign-in for the catalogue. The host that signs the user in sets Authenticator; without one
    /// no token is sent.
    /// </summary>
    public static class DalneNexAuthenticationHandler
    {
        public static ITokenProvider Authenticator { get; set; }

        /// <summary>Adds "schema token" as the request's authorization; nothing without a token.</summary>
        public static void AddAuthorizationHeader(WebClient client, string schema, string token)
        {
            if (string.IsNullOrEmpty(token)) return;
            client.Headers[HttpRequestHeader.Authorization] = (string.IsNullOrEmpty(schema) ? "Bearer" : schema) + " " + token;
        }
    }
}
