/*
 * Holds the claim-name strings used when reading or writing JWT claims. Most are short lowercase
 * names; the role entry is a full URI.
 */
namespace DalneNex.Authentication.Interfaces
{
    /// <summary>
    /// Non standard JWT claim types
    /// </summary>
    internal static class DalneNexClaimTypes
    {
        public const string Username = "username";
        public const string Email = "email";
        public const string Identifier = "id";
        public const string Firstname = "firstname";
        public const string Lastname = "lastname";
        public const string Sub = "sub";
        public const string ClientId = "client_id";
        public const string Scope = "scope";
        public const string ManufacturerId = "manufacturerId";
        /// <summary>
        /// This is the same URI the .NET ClaimTypes.Role constant uses, so role claims match the
        /// framework's role checks.
        /// </summary>
        public const string Role = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";
    }
}
