/*
 * Converts between the plain-string Token used for JSON and the SecureString-based SecureToken,
 * field by field in both directions; SecureToken.ConvertToJson serializes through ToToken.
 */
using JaldeMex.SRP.Integration.Core.Models;

namespace JaldeMex.SRP.Integration.Core
{
    static class TokenConverter
    {
        /// <summary>
        /// Each of the four string fields is wrapped with ToSecureString. A null token throws
        /// before any field is read.
        /// </summary>
        internal static SecureToken ToSecureToken(Token token)
        {
            return new SecureToken
            {
                AccessToken = token.AccessToken.ToSecureString(),
                RefreshToken = token.RefreshToken.ToSecureString(),
                TokenType = token.TokenType.ToSecureString(),
                ExpiresIn = token.ExpiresIn.ToSecureString()

            };
        }

        internal static Token ToToken(SecureToken secureToken)
        {
            return new Token
            {
                AccessToken = secureToken.AccessToken.UnWrap(),
                RefreshToken = secureToken.RefreshToken.UnWrap(),
                TokenType = secureToken.TokenType.UnWrap(),
                ExpiresIn = secureToken.ExpiresIn.UnWrap()

            };
        }
    }
}
