using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;

namespace DalneNex.Authentication.Interfaces
{
    /// <summary>
    /// Each validator handles one authentication type, named by AuthenticationType.
    /// </summary>
    internal interface IAuthenticationHeaderValidator
    {
        /// <summary>
        /// Authentication type this validator is responsible for
        /// </summary>
        string AuthenticationType { get; }

        /// <summary>
        /// Reads and validates the authentication header from the request and converts
        /// the claim values from the authentication header to a ClaimsPrincipal.
        /// </summary>
        /// <param name="contextRequest">The request.</param>
        /// <returns></returns>
        Task<ClaimsPrincipal> GetPrincipalEntityAsync(HttpRequestMessage contextRequest);
    }
}
