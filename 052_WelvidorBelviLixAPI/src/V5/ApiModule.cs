namespace Welvidor.BelviLix.API.V5
{
    /// <summary>
    /// The ApiVersionId differs per version, but the AccessServiceId matches the other versions.
    /// </summary>
    public static class ApiModule
    {
        // The version of the API in the implementation expected by plugin developers
        public const string ApiVersionId = "D99B457E-2F3F-4CDF-80AE-466213776E14";

        // The version of the API accessor
        public const string AccessServiceId = "CB418246-BE6C-4B5A-83CF-397F4BD706E7";

        /// <summary>
        /// This shall be called once at the beginning of the plugin.
        /// </summary>
        public static bool Init()
        {
            // This always returns true; it performs no setup.
            return true;
        }
    }
}
