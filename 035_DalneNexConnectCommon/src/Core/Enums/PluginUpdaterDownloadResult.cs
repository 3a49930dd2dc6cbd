namespace DalneNex.Connect.Common.Enums
{
    /// <summary>
    /// The outcome of downloading a plug-in update.
    /// </summary>
    public enum PluginUpdaterDownloadResult
    {
        NotDownloaded,
        Downloaded,
        Cancelled,
        Failed,
    }
}
