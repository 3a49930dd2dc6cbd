namespace BelviLix.Plugins.Common
{
    /// <summary>
    /// Settings the host add-in sets when its tools start, read by the tools.
    /// </summary>
    public static class PluginSetting
    {
        /// <summary>
        /// The user interface language; Unknown until the host sets it.
        /// </summary>
        public static Language BelviLixLanguageTag { get; set; }

        /// <summary>
        /// The content folder of the installed product data.
        /// </summary>
        public static string MagiProgramDataTag { get; set; }
    }
}
