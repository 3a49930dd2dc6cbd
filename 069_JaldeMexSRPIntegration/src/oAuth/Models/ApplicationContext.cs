using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.Core.Models;

namespace JaldeMex.SRP.Integration.oAuth.Models
{
    /// <summary>
    /// Represents the client credentials required to complete the oAuth flow.
    /// </summary>
    public class ApplicationContext
    {
        /// <summary>
        /// Gets or sets the deployment environment. 
        /// </summary>
        public DeploymentEnvironment DeploymentEnvironment { get; set; }

        /// <summary>
        /// Gets or sets the client credentials.
        /// </summary>
        public ClientCredentials ClientCredentials { get; internal set; }

        /// <summary>
        /// Gets or sets the redirect uri (Must be HTTPS redirect URL).
        /// </summary>
        public string RedirectUri { get; set; }

        /// <summary>
        /// Gets or sets the supporting app version. Format - major.minor.patch.build
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the state. Any string.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the language. Acceptable values en,es,fi.
        /// </summary>
        public string Language { get; set; }
        
        /// <summary>
        /// Initializes a new instance of <see cref="ApplicationContext"/> with deployment environment, redirect uri, version, nonce or state and client credentials
        /// </summary>
        /// <param name="environment"></param>
        /// <param name="redirectUri"></param>
        /// <param name="version"></param>
        /// <param name="state"></param>
        /// <param name="clientCredentials"></param>
        public ApplicationContext(DeploymentEnvironment environment, string redirectUri, string version, string state, ClientCredentials clientCredentials)
        {
            // No validation happens here. The AuthenticationHandler constructor checks
            // RedirectUri, ClientCredentials and Version instead.
            DeploymentEnvironment = environment;
            RedirectUri = redirectUri;
            // Version becomes part of the registration file name "{ClientId}.{Version}.dat".
            Version = version;
            State = state;
            // ClientCredentials has an internal setter, so code outside the assembly can supply it
            // only through a constructor.
            ClientCredentials = clientCredentials;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ApplicationContext"/> with deployment environment, redirect uri, version, nonce or state, client credentials and language
        /// </summary>
        /// <param name="environment"></param>
        /// <param name="redirectUri"></param>
        /// <param name="version"></param>
        /// <param name="state"></param>
        /// <param name="clientCredentials"></param>
        /// <param name="language"></param>
        public ApplicationContext(DeploymentEnvironment environment, string redirectUri, string version, string state, ClientCredentials clientCredentials, string language)
            :this(environment,redirectUri,version,state,clientCredentials)
        {          
            // The five-argument constructor leaves Language null.
            Language = language;
        }
    }
}
