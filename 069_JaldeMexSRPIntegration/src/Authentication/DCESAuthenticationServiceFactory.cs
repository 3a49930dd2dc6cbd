using System;
using JaldeMex.SRP.Integration.Core;

namespace JaldeMex.SRP.Integration.Authentication
{
    /// <summary>
    /// Provides an authentication factory for DCES Authentication service.
    /// </summary>
    public class DCESAuthenticationServiceFactory:IAuthenticationServiceFactory
    {
        #region constructors

        /// <summary>
        /// Intializes a new instance of <see cref="DCESAuthenticationServiceFactory"/>
        /// </summary>
        protected DCESAuthenticationServiceFactory()
        {
            // Only the default version is set here. OAuthEnvironment stays at its default, SQE,
            // until a public constructor assigns it.
            APIVersion = AuthenticationSetting.Default.CurrentVersion;
        }

        /// <summary>
        /// Intializes a new instance of <see cref="DCESAuthenticationServiceFactory"/> with environment
        /// </summary>
        /// <param name="environment">oAuth environment</param>
        public DCESAuthenticationServiceFactory(DeploymentEnvironment environment)
            : this()
        {
            OAuthEnvironment = environment;
        }

        /// <summary>
        /// Intializes a new instance of <see cref="DCESAuthenticationServiceFactory"/>
        /// </summary>
        /// <param name="environment">oAuth environment</param>
        /// <param name="apiVersion">api version</param>
        public DCESAuthenticationServiceFactory(DeploymentEnvironment environment,string apiVersion)
            : this(environment)
        {
            // Only this constructor rejects an empty version. The public APIVersion setter does
            // not.
            if (string.IsNullOrEmpty(apiVersion))
            {
                throw new ArgumentNullException("apiVersion");
            }
            APIVersion = apiVersion;
            
        }
        #endregion constructors

        #region properties

        /// <summary>
        /// Gets or sets the current api version.
        /// </summary>
        public string APIVersion { get; set; }
        /// <summary>
        /// Gets or sets oauth environment
        /// </summary>
        public DeploymentEnvironment OAuthEnvironment { get; set; }
        #endregion properties

        #region methods
        /// <summary>
        /// Creates the authentication service.
        /// </summary>
        /// <returns>Returns the authentication service.</returns>
        public AuthenticationService Create()
        {
            return new DCESAuthenticationService(string.Format("{0}/api/{1}",
                AppHelpers.GetOAuthBaseUrl(OAuthEnvironment), APIVersion));
        }
        #endregion methods
    }

    /// <summary>
    /// Provides a contracts for an authentication factory.
    /// </summary>
    public interface IAuthenticationServiceFactory
    {
        /// <summary>
        /// Creates the authentication service.
        /// </summary>
        /// <returns></returns>
        AuthenticationService Create();
    }    
}
