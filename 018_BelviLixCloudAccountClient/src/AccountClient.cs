/*
 * Signs a user in against a token endpoint, then uses the returned bearer token for two follow-up
 * GETs: the user's access items, and the role rights for the enterprise id read from the token.
 * Login combines the three results into a LoginResponse and maps HTTP failures to ResponseStatus
 * values. The constructor also sets process-wide TLS and certificate-validation settings, so each
 * new client overwrites them for all HTTP traffic in the process.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using Newtonsoft.Json;
using RestSharp;

namespace BelviLix.Cloud.Account.Client
{
    public class AccountClient
    {
        /// <summary>
        /// The constructor always replaces these initial values with the LoginConfiguration's
        /// values.
        /// </summary>
        private readonly string _loginApi = "https://authentication.service.example/connect/token";
        private readonly string _accessItemApi = "https://authentication.service.example/api/accessitems";
        private readonly string _roleApi = "https://role-api.service.example/api/projectmember/{projectId}/rights";
        private readonly string _clientCredentials = "YOUR_CLIENT_CREDENTIALS";

        public AccountClient(LoginConfiguration configuration)
        {
            _loginApi = configuration.LoginApi;
            _accessItemApi = configuration.AccessItemApi;
            _roleApi = configuration.RoleApi;
            _clientCredentials = configuration.ClientCredentials;
            // ServicePointManager settings are global: this forces TLS 1.2 and accepts a server
            // certificate only when there are no SSL policy errors.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = 
                (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
        }

        public LoginResponse Login(string username, string password)
        {
            var client = new RestClient(_loginApi);
            var request = new RestRequest(Method.POST);

            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("Authorization", "Basic " + _clientCredentials);

            request.AddParameter("username", username);
            request.AddParameter("password", password);
            request.AddParameter("grant_type", "password");
            request.AddParameter("scope", "openid welvidor.authserver.api");
            // Only this request has a 10-second timeout; the two follow-up requests use the
            // client's default.
            request.Timeout = 10000;
           
            var response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(response.Content ?? "");
                // Both follow-up calls run before the access-item result is checked, so role
                // rights are fetched even when the access-item request fails.
                var userAccessItems = GetUserAccessItems(tokenResponse?.GetToken());
                var userRoleRights = GetUserRoleRights(tokenResponse?.GetToken(), tokenResponse?.GetEnterpriseId());

                // A failed access-item fetch turns an authenticated login into Others; role rights
                // never cause failure, since GetUserRoleRights always returns an object.
                return userAccessItems != null 
                    ? new LoginResponse(userAccessItems, userRoleRights, tokenResponse) 
                    : new LoginResponse(ResponseStatus.Others);
            }
            
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                return new LoginResponse(ResponseStatus.InvalidUsernameOrPassword);
            }

            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                return new LoginResponse(ResponseStatus.InternalServerError);
            }

            // Any other status, for example 401 or 404, is reported as NetworkError.
            return new LoginResponse(ResponseStatus.NetworkError);
        }

        private UserRoleRights GetUserRoleRights(string accessToken, string enterpriseId)
        {
            // The enterprise id fills the {projectId} slot, so id 42 gives
            // projectmember/42/rights.
            var client = new RestClient(_roleApi.Replace("{projectId}", enterpriseId));
            var request = new RestRequest(Method.GET);
            UserRoleRights userRoleRights = new UserRoleRights();

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "Bearer " + accessToken);

            var response = client.Execute(request);

            // On any non-200 status the returned object keeps its empty RightsGroup list.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var result = JsonConvert.DeserializeObject<ApiResponse<ICollection<UserRightsGroup>>>(response.Content);
                userRoleRights.RightsGroup = result.Data;
            }

            return userRoleRights;
        }
        
        private UserAccessItems GetUserAccessItems(string accessToken)
        {
            var client = new RestClient(_accessItemApi);
            var request = new RestRequest(Method.GET);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "Bearer " + accessToken);

            var response = client.Execute(request);

            // Returns null on any non-200 status, which Login treats as failure.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<UserAccessItems>(response.Content);
            }

            return null;
        }
    }
}
