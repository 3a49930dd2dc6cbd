/*
 * Builds the list of data files for update checks by merging a directory listing with the
 * directory's updateinfo.xml. ReadItems first adds every file found, filtered by Extension when
 * one is set, with update mode Ask. It then reads updateinfo.xml and copies Date and UpdateMode
 * onto the files whose names match, ignoring case. Entries for files that are not on disk are kept
 * only when their mode is no. DataDirectory must be set before the call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CheckForUpdatesLib.Properties;

namespace CheckForUpdatesLib
{
    public class FileItemReader
    {
        /// <summary>
        /// Holds the items in a dictionary with the name as the key in lower case.
        /// </summary>
        private Dictionary<String, FileItem> items = new Dictionary<String, FileItem>();

        /// <summary>
        /// Expected without a trailing separator, since relative names are cut at
        /// DataDirectory.Length + 1: C:\data with C:\data\a.xml gives a.xml.
        /// </summary>
        public String DataDirectory { get; set; }
        /// <summary>
        /// Matched as a suffix, so .xml searches *.xml; a null or blank value lists every file.
        /// </summary>
        public String Extension { get; set; }

        public List<FileItem> ReadItems()
        {
            List<FileItem> list = new List<FileItem>();
            IList<String> dirList = null;

            string filepath;
            
            // Go through all the files in the data directory and see if there is an
            // updateinfo.xml with an update date given. Add the update date if found,
            // otherwise add new with no update date (if the update date is UpdateMode.no etc.)

            try
            {
                if (Extension != null && !Extension.Trim().Equals(String.Empty))
                {
                    // Only the top directory is searched, so relative names never contain a
                    // folder.
                    dirList = new List<String>(Directory.GetFiles(DataDirectory, "*" + this.Extension));
                }
                else
                {
                    dirList = new List<String>(Directory.GetFiles(DataDirectory));
                }
                foreach (String path in dirList)
                {
                    // Get the relative path of each file
                    String relativepath = path.Substring(DataDirectory.Length + 1);
                    
                    // Skip updateinfo.xml
                    if (!relativepath.ToLower().Equals("updateinfo.xml"))
                    {
                        FileItem item = new FileItem();
                        item.Name = relativepath;
                        // Ask is the default mode for files that updateinfo.xml does not mention.
                        item.UpdateMode = "Ask";
                        items.Add(relativepath.ToLower(), item);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is kept; the caught exception is not attached as an inner
                // exception.
                throw new ApplicationException(e.Message);
            }
            // The info file is optional; without it every file keeps mode Ask and no date.
            filepath = DataDirectory + @"\updateinfo.xml";
            if (File.Exists(filepath))
            {
                FileStream input = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read);
                XmlReader reader = null;
                try
                {
                    reader = XmlReader.Create(input);
                    if (reader.ReadToFollowing("UpdateInfo"))
                    {
                        // Each Item is read as Name, then Date, then UpdateMode; ReadToNextSibling
                        // only moves forward, so both are read only when they appear in that
                        // order.
                        while (reader.ReadToFollowing("Item"))
                        {
                            if (reader.ReadToFollowing("Name"))
                            {
                                String name = reader.ReadElementContentAsString().Trim();
                                String key = name.ToLower();

                                // See if the file exists in the data directory
                                if (items.ContainsKey(key))
                                {
                                    FileItem fileItem = items[key];
                                    
                                    if (reader.ReadToNextSibling("Date"))
                                    {
                                        // ReadElementContentAsDateTime expects xs:dateTime text;
                                        // anything else throws and ends in the
                                        // ApplicationException below.
                                        fileItem.Date = reader.ReadElementContentAsDateTime();
                                    }

                                    if (reader.ReadToNextSibling("UpdateMode"))
                                    {
                                        fileItem.UpdateMode = reader.ReadElementContentAsString().Trim();
                                    }
                                }
                                else if ( key != null && !key.Trim().Equals(String.Empty))
                                {
                                    // file doesn not exists in the data directory
                                    FileItem fileItem = new FileItem();

                                    fileItem.Name = name;

                                    if (reader.ReadToNextSibling("Date"))
                                    {
                                        fileItem.Date = reader.ReadElementContentAsDateTime();
                                    }

                                    if (reader.ReadToNextSibling("UpdateMode"))
                                    {
                                        fileItem.UpdateMode = reader.ReadElementContentAsString().Trim();
                                    }
                                    // The comparison ignores case, so No and NO also keep the
                                    // entry; absent files with any other mode are dropped.
                                    if (fileItem.UpdateMode != null && fileItem.UpdateMode.ToLower().Equals("no"))
                                    {
                                        items.Add(key, fileItem);
                                    }
                                }
                            }
                            reader.ReadToDescendant("Item");
                        }
                    }
                    reader.Close();
                    input.Close();
                }
                catch (Exception e)
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    input.Close();
                    // Parse errors are wrapped with the file path appended to the resource
                    // message, and the cause is kept as the inner exception.
                    throw new ApplicationException(Resources.ErrorOnReadingFile + filepath, e);
                }
            }
            // All file items completed.
            foreach (FileItem fileUpdateItem in this.items.Values)
            {
                // The order follows the dictionary's enumeration, not the directory listing or the
                // XML.
                list.Add(fileUpdateItem);
            }
           
            return list;
        }
    }
}
