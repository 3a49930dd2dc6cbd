namespace DalneNex.Authentication.Models
{
    /// <summary>
    /// These names must match the role claim values exactly, including case.
    /// </summary>
    internal static class DalneNexRole
    {
        /// <summary>
        /// Role name for anonymous users.
        /// </summary>
        public const string Visitor = "Visitor";

        /// <summary>
        /// Role name for premium users.
        /// </summary>
        public const string Premium = "Premium";

        /// <summary>
        /// Role name for services.
        /// </summary>
        public const string RestApiClient = "RestApiClient";
    }
}
