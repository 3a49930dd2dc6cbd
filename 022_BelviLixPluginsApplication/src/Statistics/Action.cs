namespace BelviLix.Plugins.Statistics
{
    /// <summary>
    /// Actions recorded in the usage statistics.
    /// </summary>
    public enum Action
    {
        BasePluginDevice
    }
}
