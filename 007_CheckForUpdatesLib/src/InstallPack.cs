/*
 * Describes one downloadable package from an install feed; InstallPackReader deserializes it and
 * InstallPackCompare sorts it.
 */
using System;
using System.Collections.Generic;

namespace CheckForUpdatesLib
{
    public class InstallPack
    {
        /// <summary>
        /// InstallPackReader normalizes it to an upper-case GUID in braces, or to null when the
        /// feed value is not a GUID.
        /// </summary>
        public String Id { get; set; }
        public String DisplayVersion { get; set; }
        public String PluginName { get; set; }
        public DateTime Date { get; set; }
        public String FileName { get; set; }
        /// <summary>
        /// A value of 0 means the size is unknown; Downloader then accepts any non-empty file.
        /// </summary>
        public Int64 FileSize { get; set; }
        public String URL { get; set; }
        public String DocumentURL { get; set; }
        public String DocumentURL2 { get; set; }
        public String Description { get; set; }
        public String LogoURL { get; set; }
        /// <summary>
        /// Compared with 64-bit, 32-bit or All; an empty value fits either bitness.
        /// </summary>
        public String CpuArchitecture { get; set; }
        public List<String> Disciplines { get; set; }
        public List<String> Changes { get; set; }
        public List<String> Replaces { get; set; }
        public List<ProgramVersion> Programs { get; set; }
        public bool LicenseRequired { get; set; }
        public bool MaintenanceRequired { get; set; }
        /// <summary>The installed product GUID that an updated plug-in replaces.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public String PreviousInstallGuid { get; set; }
    }
}
