using System;

namespace AlveVia
{
    /// <summary>
    /// The one place the plug-in keeps its host: the host's ISHInteraction, its platform, its
    /// Revit version and main window handle.
    /// </summary>
    public class SHInteractionManager
    {
        private static SHInteractionManager m_instance;

        public ISHInteraction SHInteraction { get; set; }
        public PlatformType Platform { get; set; }
        public RevitVersion RevitVer { get; set; }
        public IntPtr RevitHwnd { get; set; }

        private SHInteractionManager()
        {
        }

        public static SHInteractionManager GetInstance()
        {
            if (m_instance == null)
                m_instance = new SHInteractionManager();
            return m_instance;
        }

        /// <summary>
        /// Stores the host's platform, version ("2020" gives R2020) and window, then runs the
        /// start-up settings; false when they cannot be loaded.
        /// </summary>
        public static bool InitilizeSettings(PlatformType platform, string revitVersion, IntPtr revitHwnd)
        {
            SHInteractionManager manager = GetInstance();
            manager.Platform = platform;
            int version;
            manager.RevitVer = int.TryParse(revitVersion, out version) ? (RevitVersion)version : default(RevitVersion);
            manager.RevitHwnd = revitHwnd;
            return SHInitilize.Initilize();
        }
    }
}
