namespace Welvidor.BelviLix.API.V2
{
    /// <summary>
    /// The ApiVersionId here is specific to V2, and AccessServiceId is common to all versions.
    /// </summary>
    public static class ApiModule
    {
        // The version of the API in the implementation expected by plugin developers
        public const string ApiVersionId = "60D51571-4D7A-4591-9D08-9179F26BF8F4";

        // The version of the API accessor
        public const string AccessServiceId = "CB418246-BE6C-4B5A-83CF-397F4BD706E7";

        /// <summary>
        /// This shall be called once at the beginning of the plugin.
        /// </summary>
        public static bool Init()
        {
            // The body is empty apart from returning true, so a false result never occurs.
            return true;
        }
    }
}
