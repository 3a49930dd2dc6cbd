/*
 * Shared constants for update checking (user-agent header, registry key and value name, default
 * location-list address), plus a check of the process's bitness.
 */
using System;

namespace CheckForUpdatesLib
{
    public static class Commons
    {
        public const string LastSupportedYear = "2026";
        public const string UserAgent = "User-Agent";
        public const string UserAgentValue = "McCheckForUpdates/2023_UR1";

        public const string CheckForUpdatesRegKey = @"SOFTWARE\Welvidor Oy\CheckForUpdates";

        public const string LocationListURLRegValue = "LocationListURL";
        public const string LocationListURLDefault = "https://www.welvidor.example/product/updatelocations/updatelocations.xml";

        public static bool Is64BitProcess
        {
            // A pointer is 8 bytes only in a 64-bit process, so this reports the running process's
            // bitness, not the operating system's.
            get { return (IntPtr.Size == 8); }
        }
    }
}
