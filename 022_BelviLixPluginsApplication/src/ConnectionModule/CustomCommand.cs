namespace BelviLix.Plugins.Application.ConnectionModule
{
    /// <summary>
    /// The browser's own context menu commands.
    /// </summary>
    public enum CustomCommand
    {
        ClearCache,
        CopyUrl,
        CopyBrowserVersion
    }
}
