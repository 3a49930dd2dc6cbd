using System;
using System.Security;
using JaldeMex.SRP.Integration.Authentication;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.oAuth.Models;
using JaldeMex.SRP.Integration.oAuth.ViewModel;

namespace JaldeMex.SRP.Integration.oAuth.Contracts
{
    /// <summary>
    /// Provides a base class to implement the oauth logic.
    /// </summary>
    public abstract class AuthenticationHandler
    {
        public ApplicationContext ApplicationContext { get; private set; }
        protected AuthenticationService AuthenticationService { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="AuthenticationHandler"/> with application context.
        /// </summary>
        /// <param name="applicationContext"></param>
        public AuthenticationHandler(ApplicationContext applicationContext)
        {            
            // applicationContext itself is dereferenced without a null check, so it must not be
            // null.
            if (string.IsNullOrEmpty(applicationContext.RedirectUri))
            {
                throw new ArgumentNullException("RedirectUri");
            }

            // A failing RedirectUri is rejected with FormatException rather than an argument
            // exception.
            if (!applicationContext.RedirectUri.IsValidHttpUrl())
            {
                throw new FormatException("use valid https url for RedirectUri");
            }

            if (applicationContext.ClientCredentials == null)
            {
                throw new ArgumentNullException("ClientCredentials");
            }

            if (string.IsNullOrEmpty(applicationContext.Version))
            {
                throw new ArgumentNullException("Version");
            }
            ApplicationContext = applicationContext;
            // The overloads below run this constructor first and then replace the service. The
            // environment-based service is therefore built even when a factory or service is
            // passed in.
            AuthenticationService = new DCESAuthenticationServiceFactory(applicationContext.DeploymentEnvironment).Create();
        }
        /// <summary>
        /// Initializes a new instance of <see cref="AuthenticationHandler"/> with application context and authentication factory.
        /// </summary>
        /// <param name="applicationContext"></param>
        /// <param name="authenticationFactory"></param>
        public AuthenticationHandler(ApplicationContext applicationContext, IAuthenticationServiceFactory authenticationFactory)
            : this(applicationContext)
        {
            // Checked only after the chained constructor has validated the context.
            if (authenticationFactory == null)
            {
                throw new ArgumentNullException("authenticationFactory");
            }
            AuthenticationService = authenticationFactory.Create();
        }
        /// <summary>
        /// Initializes a new instance of <see cref="AuthenticationHandler"/> with application context and authentication service.
        /// </summary>
        /// <param name="applicationContext"></param>
        /// <param name="authenticationService"></param>
        public AuthenticationHandler(ApplicationContext applicationContext, AuthenticationService authenticationService)
            : this(applicationContext)
        {
            if (authenticationService == null)
            {
                throw new ArgumentNullException("authenticationService");
            }
            AuthenticationService = authenticationService;
        }

        /// <summary>
        /// Gets the user id by initiating sign in operation. Throws appropriate exceptions.
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception> 
        /// <returns>Returns the user id.</returns>      
        public virtual SecureString GetUserId()
        {
            //Check for internet availability
            if (!IsConnectedToInternet())
            {
                throw new InvalidOperationException(AppResources.Ex_Msg_Unable_To_Connect);
            }
            // Closing the window before the redirect leaves no user id, which is reported as
            // InvalidOperationException.
            SecureString userId = ExtractTokenFromoAuthWindow();
            if (userId.IsNullOrEmpty())
            {
                throw new InvalidOperationException(AppResources.Ex_Msg_Unable_To_Get_Token);
            }
            return userId;
        }
        /// <summary>
        /// Gets the Access Token with the help of User Id
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public abstract SecureString GetAuthenticationToken(SecureString userId);

        /// <summary>
        /// PACERegistration treats an empty result as a failed sign-in and otherwise deserialises
        /// it into User.
        /// </summary>
        public abstract SecureString GetUser(SecureString userId);

        #region non public methods
        /// <summary>
        /// Extracts the user id from uri.
        /// </summary>
        /// <param name="uri"></param>
        /// <returns>Returns the user id.</returns>
        protected abstract SecureString GetUserId(Uri uri);
        /// <summary>
        /// Gets the request URI to initiate login operation.
        /// </summary>
        /// <returns>Returns the request uri</returns>
        protected abstract Uri RequestUri();
        /// <summary>
        /// Indicates whether the devices has internet connection.
        /// </summary>
        /// <returns>Returns true if the device is connected to internet. Otherwise returns false</returns>
        private bool IsConnectedToInternet()
        {
            return NetworkValidator.IsInternetAvailable();
        }
        /// <summary>
        /// Extracts the user id from the OAuth Window.
        /// </summary>
        /// <returns>Returns the user id, or null when the window returned no response.</returns>
        private SecureString ExtractTokenFromoAuthWindow()
        {
            var viewModel = new OAuthViewModel() { RedirectUri = ApplicationContext.RedirectUri, Request = RequestUri() };
            // This must equal the navigated login address exactly, or OAuthWindow never becomes
            // visible.
            viewModel.LoginPage = new Uri(string.Format("{0}/{1}",
                    AppHelpers.GetOAuthBaseUrl(ApplicationContext.DeploymentEnvironment), AuthenticationSetting.Default.LoginPage));
            var oauthWindow = new OAuthWindow(){DataContext=viewModel};
            
            // Blocks until the window closes on redirect or by the user. As with any WPF window,
            // the caller must be on an STA thread.
            oauthWindow.ShowDialog();
            // Check for a valid Response URI
            if (viewModel.Response == null)
            {
                // Reached when the user closed the window before the redirect host was reached.
                return null;
            }

            // Get the userId from the Response URI
            return GetUserId(viewModel.Response);
        }
        #endregion non public methods
    }
}
