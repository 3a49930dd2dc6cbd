using System;

namespace JaldeMex.SRP.Integration.oAuth.Models
{
    /// <summary>
    /// Represents the event args to handle the authentication event.
    /// </summary>
    public class BLMAuthenticationEventArgs : EventArgs
    {
        /// <summary>
        /// Indicates whether the token to be saved or not. By default, token is not saved.
        /// </summary>
        public bool SaveToken { get; set; }
    }
}
