using System;
using System.Net;
using System.Web;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using JaldeMex.SRP.Integration.oAuth.ViewModel;

namespace JaldeMex.SRP.Integration.oAuth
{
    /// <summary>
    /// Interaction logic for OAuthWindow.xaml
    /// </summary>
    public partial class OAuthWindow : Window
    {
        #region fields

        private OAuthViewModel _dataContext;

        #endregion fields

        #region constructor

        /// <summary>
        /// Initializes a new instance of <see cref="OAuthWindow"/> with data context
        /// </summary>
        /// <param name="viewModel">data context</param>
        private OAuthWindow(OAuthViewModel viewModel)
            : this()
        {
            // The Loaded handler reassigns this from DataContext, so DataContext must hold an
            // OAuthViewModel before the window is shown.
            _dataContext = viewModel;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="OAuthWindow"/>
        /// </summary>
        public OAuthWindow()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(OAuthWindow_Loaded);
            // The window starts zero-sized, borderless and out of the taskbar. A flow that
            // redirects without reaching the login page therefore completes without ever becoming
            // visible.
            Height = 0;
            Width = 0;
            WindowStyle = WindowStyle.None;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            ShowActivated = false;
            myBrowser.Navigating += new NavigatingCancelEventHandler(myBrowser_Navigating);
            ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
        }

        #endregion constructor

        #region event handlers
        /// <summary>
        /// Handles the event when the window is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OAuthWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Throws InvalidCastException if DataContext is not an OAuthViewModel.
            _dataContext = (OAuthViewModel)DataContext;

            var uri = _dataContext.Request;
            myBrowser.Source = uri;
            myBrowser.Navigate(uri);
        }

        /// <summary>
        /// Validates the server certificate.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns>Returns true if the certificate has no policy errors.</returns>
        bool ServerCertificateValidationCallback(
                     object sender,
                     X509Certificate certificate,
                     X509Chain chain,
                     SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Implements a logic to extract the token from web browser.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Set the size and position of the popup window when the url of the login page exist
            if (e.Uri == _dataContext.LoginPage)
            {
                // Change the popup window settings;
                Title = AppResources.Lbl_Window_Title;
                // The window is sized and shown only when the navigation matches LoginPage
                // exactly. Any other address leaves it at zero size.
                Height = 640;
                Width = 978;
                WindowStyle = WindowStyle.SingleBorderWindow;
                ShowInTaskbar = true;
                ShowActivated = true;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // Check to see if the application has got the redirect uri
            if (e.Uri != null && e.Uri.Host == new Uri(HttpUtility.UrlDecode(_dataContext.RedirectUri)).Host)
            {
                // If it does, the token needs to be retrieved from the URI, and the page needs to be closed
                _dataContext.Response = e.Uri;
                // Only the host is compared, so scheme and path are ignored and any navigation to
                // the redirect host ends the dialog. If the user closes the window first, Response
                // stays null.
                Close();
            }
        }

        #endregion event handlers
    }
}
