namespace Welvidor.BelviLix.API.V1
{
    /// <summary>
    /// V1 has its own ApiVersionId, and the AccessServiceId is the same one every version uses.
    /// </summary>
    public static class ApiModule
    {
        // The version of the API in the implementation expected by plugin developers
        public const string ApiVersionId = "6D088A4B-641A-4236-BEA5-ECF57A89CF82";

        // The version of the API accessor
        public const string AccessServiceId = "CB418246-BE6C-4B5A-83CF-397F4BD706E7";

        /// <summary>
        /// This shall be called once at the beginning of the plugin.
        /// </summary>
        public static bool Init()
        {
            // This always returns true; calling it more than once has no effect here.
            return true;
        }
    }
}
