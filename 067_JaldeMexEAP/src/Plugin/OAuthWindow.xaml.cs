/*
 * Hosts a hidden browser window that runs the OAuth sign-in and captures the resulting user id.
 * The constructor navigates to the handler's connect URL while the window is shrunk to zero size
 * and kept out of the taskbar. myBrowser_Navigating turns it into a normal dialog only when the
 * login page for the current environment is reached, and calls OnLoggedIn once navigation reaches
 * the redirect host. Callers read the token through AuthenticationToken after the modal window
 * closes, and a 30-second timer closes the window early for users who are already registered.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Web;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.SRP.Integration.Core;
using System.Diagnostics;

namespace JaldeMex.EAP.Plugin
{
    public partial class OAuthWindow
    {
        private string _token;
        private PRMRegistrationHandler _dataContext;
        /// <summary>
        /// Started by the constructor and stopped either by its own first tick or by OnLoggedIn, so
        /// it fires at most once.
        /// </summary>
        private readonly DispatcherTimer _timeOutTimer = new DispatcherTimer();
        private readonly bool _isUserRegistered;

        public string AuthenticationToken
        {
            get { return _token; }
            set { _token = value; }
        }

        /// <summary>
        /// Creates the login window for the given registration handler
        /// </summary>
        public OAuthWindow(PRMRegistrationHandler registrationHandler, bool isUserRegistered)
        {
            InitializeComponent();
            _dataContext = registrationHandler;
            Debug.WriteLine("Source Url >>> {0}",registrationHandler.OAuthConnectUrl);
            Uri source = new Uri(registrationHandler.OAuthConnectUrl);
            myBrowser.Source = source;
            myBrowser.Navigate(source);
            // Zero size, no border, no taskbar entry and no activation keep the window out of
            // sight while the browser follows redirects; myBrowser_Navigating undoes these only
            // for the login page.
            Height = 0;
            Width = 0;
            WindowStyle = WindowStyle.None;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            ShowActivated = false;
            myBrowser.Navigating +=  myBrowser_Navigating;
            // The callback is assigned on the static ServicePointManager, so it applies to every
            // later request in the process, not only to this window's browser; it accepts a
            // certificate only when the SSL policy check reported no errors.
            ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
            _isUserRegistered = isUserRegistered;
            _timeOutTimer.Tick += TimeOutTimer_Tick;
            _timeOutTimer.Interval = new TimeSpan(0,0, 30);
            _timeOutTimer.Start();
        }

        /// <summary>
        /// For a registered user the window closes after 30 seconds without a redirect, leaving
        /// AuthenticationToken null; for an unregistered user the tick only stops the timer, and
        /// the window stays open until the redirect or until the user closes it.
        /// </summary>
        void TimeOutTimer_Tick(object sender, EventArgs e)
        {
            _timeOutTimer.Stop();
            if (_isUserRegistered)
            {
                Close();
            }
        }
        /// <summary>
        /// Validates the server certificate
        /// </summary>
        private bool ServerCertificateValidationCallback(object sender,
                                                        System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                                                        System.Security.Cryptography.X509Certificates.X509Chain chain,
                                                        System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        private void myBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            Debug.WriteLine(">>> {0} : {1}", e.NavigationMode, e.Uri);

            // Changing the login page size and decorators for PreProd and Prod
            string loginPageUri;

            bool fileLoginPage = false;

            // Login url is different for Preprod and Prod
            DeploymentEnvironment deploymentEnvironment = LazySingleton<EAPSettings>.Instance.IntegrationEnvironment;

            if (deploymentEnvironment == DeploymentEnvironment.Production)
            {
                loginPageUri = CompositeApplicationResource.LoginPageLink_Prod;

                // The substring ".dces" is removed from the target address before testing whether
                // it contains the production login link; the preproduction branch does the same
                // with ".pace".
                if (e.Uri.ToString().Replace(".dces", string.Empty).Contains(loginPageUri))
                {
                    fileLoginPage = true;
                }
            }
            else
            {
                loginPageUri = CompositeApplicationResource.LoginPageLink_Preprod;
                if (e.Uri.ToString().Replace(".pace", string.Empty).Contains(loginPageUri))
                {
                    fileLoginPage = true;
                }
            }

            if (fileLoginPage)
            {
                // Login PopUp with decorators
                Title = "PRM Login";
                
                Height = 640;
                Width = 978;
                
                WindowStyle = WindowStyle.SingleBorderWindow;

                ShowInTaskbar = true;
                
                ShowActivated = true;

                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // If redirect url
            if (e.Uri !=null && e.Uri.Host == new Uri(HttpUtility.UrlDecode(CompositeApplicationResource.Redirect_url)).Host)
            {
                OnLoggedIn(e.Uri);
            }
        }
        
        private void OnLoggedIn(Uri redirect)
        {
            ExtratctToken(redirect);
            _timeOutTimer.Stop();            
            Close();
        }

        private void ExtratctToken(Uri redirect)
        {
            // The token is the userId query parameter of the redirect: for a query ?userId=abc it
            // is "abc". Without that parameter it stays null, which the caller treats as a failed
            // login.
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(redirect.Query);
            string tokenString = queryCollection["userId"];
            _token = tokenString;
        }
    }
}
