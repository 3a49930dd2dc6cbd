using System.Security;
using JaldeMex.SRP.Integration.Core.Models;

namespace JaldeMex.SRP.Integration.Authentication
{
    /// <summary>
    /// Provides a base class for authentication service.
    /// </summary>
    public abstract class AuthenticationService
    {
        /// <summary>
        /// Gets the user information with the provided token.
        /// </summary>
        /// <param name="token">client token</param>
        /// <returns>Returns the user information.</returns>
        public abstract SecureString User(SecureString token);

        /// <summary>
        /// Gets the secure token with the provided token and credentials.
        /// </summary>
        /// <param name="token">security token</param>
        /// <param name="credentials">client credentials</param>
        /// <returns>Returns the secure token.</returns>
        public abstract SecureString Token(SecureString token, ClientCredentials credentials);
        /// <summary>
        /// Gets the secure token with the provided refresh token and credentials.
        /// </summary>
        /// <param name="refreshToken"></param>
        /// <param name="credentials"></param>
        /// <returns></returns>
        public abstract SecureToken RefreshToken(SecureString refreshToken, ClientCredentials credentials);       
    }
}
