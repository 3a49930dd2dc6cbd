namespace Welvidor.BelviLix.API.V3
{
    /// <summary>
    /// Only ApiVersionId distinguishes this version; the accessor id is shared with the other
    /// versions.
    /// </summary>
    public static class ApiModule
    {
        // The version of the API in the implementation expected by plugin developers
        public const string ApiVersionId = "492A961F-247F-4408-BAD5-3E948541A3BC";

        // The version of the API accessor
        public const string AccessServiceId = "CB418246-BE6C-4B5A-83CF-397F4BD706E7";

        /// <summary>
        /// This shall be called once at the beginning of the plugin.
        /// </summary>
        public static bool Init()
        {
            // This always returns true, so the result carries no information.
            return true;
        }
    }
}
