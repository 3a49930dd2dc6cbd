namespace BelviLix.Plugins.McRevClient
{
    /// <summary>
    /// The plug-ins' client of the McRev calculation API. Access is granted by the API's server,
    /// which can't be had here: access is never granted, and the product services take their
    /// no-access paths (pressure-drop parameters on the family, flow warnings).
    /// </summary>
    public static class McRevApiClient
    {
        public static bool ApiAccessGranted => false;
    }
}
