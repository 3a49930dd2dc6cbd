using System;

namespace JaldeMex.SRP.Integration.oAuth.ViewModel
{
    /// <summary>
    /// Represents the view model for <see cref="OAuthWindow"/>
    /// </summary>
    class OAuthViewModel
    {
        #region properties

        /// <summary>
        /// Gets or sets the request.
        /// </summary>
        public Uri Request { get; set; }

        /// <summary>
        /// Gets or sets the login page.
        /// </summary>
        public Uri LoginPage { get; set; }

        /// <summary>
        /// Gets or sets the response.
        /// </summary>
        public Uri Response { get; set; }

        /// <summary>
        /// Gets or sets the redirect uri.
        /// </summary>
        public string RedirectUri { get; internal set; }

        #endregion properties
    }       
}
