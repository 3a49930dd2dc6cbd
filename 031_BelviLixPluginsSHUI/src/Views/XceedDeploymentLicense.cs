namespace BelviLix.Plugins.SH.UI.Views
{
    /// <summary>
    /// Where the program registers its deployment key of a third-party control before a window
    /// that uses it opens. No key is set here: the stand-in controls need none.
    /// </summary>
    public static class XceedDeploymentLicense
    {
        public static void SetLicense()
        {
        }
    }
}
