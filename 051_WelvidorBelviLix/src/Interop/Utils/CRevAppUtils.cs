// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): where the add-in's content and data lie, its version and language.
using System;
using System.Globalization;
using System.IO;

namespace Welvidor.BelviLix.Interop.Utils
{
    public static class CRevAppUtils
    {
        /// <summary>The product content (families, templates): the data folder the settings name, else the Content folder beside the add-in.</summary>
        public static string contentFolder()
        {
            string dataFolder = CRevAppSettings.load().dataFolder;
            return !string.IsNullOrEmpty(dataFolder) ? dataFolder : Path.Combine(Path.GetDirectoryName(typeof(CRevAppUtils).Assembly.Location) ?? string.Empty, "Content");
        }

        /// <summary>The user's data folder of the add-in.</summary>
        public static string applicationDataFolder()
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Welvidor", "BelviLix");

        /// <summary>The add-in's version, as major.minor.build.</summary>
        public static string versionNumberString() => typeof(CRevAppUtils).Assembly.GetName().Version.ToString(3);

        /// <summary>The culture name of the user interface language, such as "en-US".</summary>
        public static string activeLngId() => CultureInfo.CurrentUICulture.Name;

        /// <summary>The code under which external calculation engines may exclude this application.</summary>
        public static string excludeAppCode() => "RVT";
    }
}
