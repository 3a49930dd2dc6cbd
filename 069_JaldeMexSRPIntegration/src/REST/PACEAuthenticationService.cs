/*
 * Calls an authorization server's token and user endpoints. GetToken exchanges an authorization
 * code and RefreshToken exchanges a refresh token at the same /token path, both posting form
 * parameters with the client id and secret sent as HTTP Basic credentials. GetUser sends the given
 * access token unchanged in the Authorization header, and every response is returned without
 * status checks.
 */
using RestSharp;
using RestSharp.Authenticators;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.Core.Models;
using System.Security;

namespace JaldeMex.SRP.Integration.REST
{
    public class PACEAuthenticationService : RestService
    {

        public PACEAuthenticationService(string baseUrl) : base(baseUrl) { }

        public IRestResponse GetToken(SecureString token, ClientCredentials credentials)
        {
            var client = new RestClient(BaseUrl);
            var request = new RestRequest("/token", Method.POST);

            client.Authenticator = new HttpBasicAuthenticator(credentials.ClientId, credentials.ClientSecret.UnWrap());
            request.AddParameter("code", token.UnWrap());
            // The grant_type value selects the code exchange; RefreshToken differs only in sending
            // refresh_token as both the parameter name and the grant type.
            request.AddParameter("grant_type", "authorization_code");
            request.AddHeader("content-type", "application/x-www-form-urlencoded");

            return client.Execute(request);
        }

        public IRestResponse GetUser(SecureString token)
        {

            var client = new RestClient(BaseUrl);
            var request = new RestRequest("/user", Method.GET);
            // No scheme prefix is added, so the token must already be in the form the server
            // expects.
            request.AddHeader("Authorization", token.UnWrap());
            request.RequestFormat = DataFormat.Json;

            return client.Execute(request);
        }

        public IRestResponse RefreshToken(SecureString refreshToken, ClientCredentials credentials)
        {
            var client = new RestClient(BaseUrl);
            var request = new RestRequest("/token", Method.POST);

            client.Authenticator = new HttpBasicAuthenticator(credentials.ClientId, credentials.ClientSecret.UnWrap());
            request.AddParameter("refresh_token", refreshToken.UnWrap());
            request.AddParameter("grant_type", "refresh_token");
            request.AddHeader("content-type", "application/x-www-form-urlencoded");

            return client.Execute(request);
        }
    }
}
