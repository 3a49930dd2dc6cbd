namespace Welvidor.BelviLix.API.V4
{
    /// <summary>
    /// Each API version has its own ApiVersionId, while AccessServiceId is identical across all
    /// versions shown here.
    /// </summary>
    public static class ApiModule
    {
        // The version of the API in the implementation expected by plugin developers
        public const string ApiVersionId = "428E52FF-008D-4015-8596-7F41DFB06E97";

        // The version of the API accessor
        public const string AccessServiceId = "CB418246-BE6C-4B5A-83CF-397F4BD706E7";

        /// <summary>
        /// This shall be called once at the beginning of the plugin.
        /// </summary>
        public static bool Init()
        {
            // Init does no work and always returns true, so callers cannot detect a failure
            // through it.
            return true;
        }
    }
}
