/*
 * Holds one product entry from the update feed; after deserialization, FileUpdateReader trims the
 * URL, DocumentURL and LogoURL fields and passes them through Utility.HttpUrlDecode.
 */
using System;
using System.Collections.Generic;

namespace CheckForUpdatesLib
{
    public class FileUpdate
    {
        public String Name { get; set; }
        public DateTime Date { get; set; }
        public Int64 Size { get; set; }
        public String URL { get; set; }
        public String DocumentURL { get; set; }
        public String Description { get; set; }
        public String LogoURL { get; set; }
        public List<String> Disciplines { get; set; }
        public List<string> Changes { get; set; }
        public List<string> Replaces { get; set; }
        /// <summary>
        /// The programs and versions this entry applies to.
        /// </summary>
        public List<ProgramVersion> Programs { get; set; }
        public bool LicenseRequired { get; set; }
        public bool MaintenanceRequired { get; set; }
    }
}
