using DalneNex.Authentication.Common.Models;

namespace DalneNex.Authentication.Common.Handler
{
    /// <summary>
    /// Interface for the partner integration handler class.
    /// </summary>
    internal interface IPartnerIntegrationHandler
    {
        /// <summary>
        /// Returns the token.
        /// </summary>
        /// <returns></returns>
        string GetToken();

        /// <summary>
        /// Validates if the token is valid.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        bool ValidateToken(string token);

        /// <summary>
        /// Returns the data contained in the token.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        PartnerIntegrationTokenData GetTokenData(string token);
    }
}
