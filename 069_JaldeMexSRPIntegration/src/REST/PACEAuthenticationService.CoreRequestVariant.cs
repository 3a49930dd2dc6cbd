using System.Security;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.Core.Models;
using RestSharp;
using Request = JaldeMex.SRP.Integration.Core.Request;

namespace JaldeMex.SRP.Integration.REST
{
    /// <summary>
    /// Provides the authentication service to trade the authentication code to token.
    /// </summary>
    class PACEAuthenticationService
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of <see cref="PACEAuthenticationService"/> with base url.
        /// </summary>
        /// <param name="baseUrl"></param>
        public PACEAuthenticationService(string baseUrl)
        {
            // Routes are relative to the base URL built by the factory. The token endpoint is
            // "{oauth base}/api/{version}/Token".
            _baseUrl = baseUrl;
            _exchangeTokenRouteUrl = "Token";
            _getuserRouteUrl = "User";
        }

        #endregion constructor

        #region methods

        /// <summary>
        /// Gets the Token.
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="credentials">client credentials</param>
        /// <returns>Returns the rest response.</returns>
        public IRestResponse GetToken(SecureString userId, ClientCredentials credentials)
        {
            // Exchange and refresh both use GET on the same route. Refresh differs only by
            // grant_type=refresh_token.
            var request = new Request(_exchangeTokenRouteUrl,RouteParameters.Default, HttpVerb.GET, _baseUrl);
            request.AddContent(userId.UnWrap());
            request.AddClientCredentials(credentials);
            return  request.Execute();
        }

        /// <summary>
        /// Gets the user information.
        /// </summary>
        /// <param name="userToken">user id</param>
        /// <returns>Returns the rest response.</returns>
        public IRestResponse GetUser(SecureString userToken)
        {
            // Unlike the token calls, no client credentials are attached to the user lookup.
            var request = new Request(_getuserRouteUrl,RouteParameters.Default,HttpVerb.GET,_baseUrl);
            request.AddContent(userToken.UnWrap());
            return request.Execute();
        }

        /// <summary>
        /// Gets the token with the help of refresh token.
        /// </summary>
        /// <param name="refreshToken"></param>
        /// <param name="credentials"></param>
        /// <returns></returns>
        public IRestResponse RefreshToken(SecureString refreshToken, ClientCredentials credentials)
        {
            var routeParameters = new RouteParameters(1);
            routeParameters.Add("grant_type", "refresh_token");
            var request = new Request(_exchangeTokenRouteUrl, routeParameters, HttpVerb.GET, _baseUrl);
            request.AddContent(refreshToken.UnWrap());
            request.AddClientCredentials(credentials);
            return request.Execute();
        }

        #endregion methods

        #region fields

        private readonly string _getuserRouteUrl;
        private readonly string _exchangeTokenRouteUrl;
        private readonly string _baseUrl;

        #endregion fields
    }
}
