/*
 * Builds SPIM service clients for one deployment environment. Create resolves the base URL and
 * constructs a SPIMService with the shared token manager and, if one was set, a gateway bearer
 * token. It then wraps that service in a SPIMProxy with a single RetryInterceptor, which refreshes
 * through the same token manager.
 */
using System;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.Core.Contracts;
using JaldeMex.SRP.Integration.SPIM.AOP;

namespace JaldeMex.SRP.Integration.SPIM.Factories
{
    public class SPIMServiceFactory : ISPIMServiceFactory
    {
        private readonly ITokenManager _tokenManager;
        private readonly DeploymentEnvironment _deploymentEnvironment;
        private string _bearerToken;


        public SPIMServiceFactory(DeploymentEnvironment environment, ITokenManager tokenManager)
        {
            if (tokenManager == null) throw new ArgumentNullException(nameof(tokenManager));
            _tokenManager = tokenManager;
            _deploymentEnvironment = environment;
        }

        public SPIMServiceFactory(DeploymentEnvironment environment, ITokenManager tokenManager, string gatewayToken) : this(environment, tokenManager)
        {
            // A gateway token is required only for PROD. Other environments accept null or empty,
            // and Create then uses the service constructor without a bearer token.
            if (environment == DeploymentEnvironment.PROD && string.IsNullOrEmpty(gatewayToken))
                throw new ArgumentNullException(nameof(gatewayToken));
            _bearerToken = gatewayToken;
        }

        /// <summary>
        /// Each call returns a new proxy and service instance; only the token manager and the
        /// settings are shared between them.
        /// </summary>
        public Contracts.ISPIMService Create()
        {
            var spimUrl = AppHelpers.GetSPIMBaseUrl(_deploymentEnvironment);

            if (!string.IsNullOrEmpty(_bearerToken))
            {
                return new SPIMProxy(new SPIMService(spimUrl, _tokenManager, _bearerToken),
                    new[] { new RetryInterceptor(_tokenManager) });
            }
            return new SPIMProxy(new SPIMService(spimUrl, _tokenManager),
                new[] {new RetryInterceptor(_tokenManager)});
        }
    }
}
