/*
 * Describes one data file by its name relative to the data directory, its last update date and its
 * update mode.
 */
using System;

namespace CheckForUpdatesLib
{
    /// <summary>
    /// Represents a single file item in a directory.
    /// </summary>
    public class FileItem
    {
        public String Name {get;set;}
        public DateTime Date {get;set;}
        public string UpdateMode {get;set;}
    }
}
