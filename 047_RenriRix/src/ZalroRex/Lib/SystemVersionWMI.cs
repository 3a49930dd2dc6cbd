/*
 * Reads the operating system's name and version once, when constructed, from WMI's
 * Win32_OperatingSystem, and falls back to the runtime's own values for either one WMI leaves
 * null.
 */
using System;
using System.Linq;
using System.Management;

namespace ZalroRex.Lib
{
    /// <summary>
    /// Name and version of the operating system, from WMI where it answers, else from the runtime.
    /// </summary>
    internal class SystemVersionWMI
    {
        public SystemVersionWMI()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Caption, Version FROM Win32_OperatingSystem"))
                {
                    // With no result row, os stays null and both values stay null.
                    var os = searcher.Get().Cast<ManagementObject>().FirstOrDefault();
                    Name = os?["Caption"]?.ToString();
                    Version = os?["Version"]?.ToString();
                }
            }
            catch (Exception)
            {
            }
            // Reached after any WMI exception too, so neither property is ever null.
            Name = Name ?? Environment.OSVersion.Platform.ToString();
            Version = Version ?? Environment.OSVersion.Version.ToString();
        }

        public string Name { get; }

        public string Version { get; }
    }
}
