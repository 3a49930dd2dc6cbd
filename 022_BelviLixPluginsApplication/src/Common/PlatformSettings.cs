namespace BelviLix.Plugins.Common
{
    /// <summary>
    /// The platform the plug-in runs on, set once by the host application at start-up.
    /// </summary>
    public class PlatformSettings
    {
        private static PlatformSettings current = new PlatformSettings();

        public bool IsAutoCad { get; set; }

        public bool IsRevitWithoutMc { get; set; }

        public bool IsRevitWithMc { get; set; }

        public bool IsRevit => IsRevitWithoutMc || IsRevitWithMc;

        public static PlatformSettings Get() => current;

        public static PlatformSettings Set(PlatformSettings settings)
        {
            current = settings ?? new PlatformSettings();
            return current;
        }
    }
}
