/*
 * Compares the data files in a local folder with a remote update list and downloads chosen ones.
 * CompareUpdates takes the list URL from Location by Content and loads local files into fileTable
 * keyed by lowercased name. It then sorts each remote entry passing the extension, discipline and
 * version filters into FileUpdates, FileReplacements or FileNewOnes. DownloadUpdate, SetUpdateMode
 * and ResetUpdateModes change fileTable, InstalledFileDate reads it and UpdateInfo saves it. Until
 * a compare call builds it, these members do nothing or return false or a default, so the order
 * is: set properties, CompareUpdates, then modes or downloads, then UpdateInfo.
 */
namespace CheckForUpdatesLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;

    public class UpdateCompare
    {
        /// <summary>
        /// Local files keyed by lowercased name. Null until a compare method runs and rebuilt from
        /// scratch by each compare call; every lookup except InstalledFileDate lowercases its key
        /// to match.
        /// </summary>
        private Dictionary<string, FileItem> fileTable;

        public string RemoteUrl { get; set; }

        public string PathInUserComputer { get; set; }

        public Location Location { get; set; }

        public string SelectedProgram { get; set; }

        public string SelectedProgramVersion { get; set; }

        public string Content { get; set; }

        public IList<string> Disciplines { get; set; }

        /// <summary>
        /// These three result maps are keyed by lowercased file name. They hold replacements for
        /// local files they supersede, newer versions of local files, and files with no local
        /// counterpart. CompareUpdates creates them anew on each call.
        /// </summary>
        public Dictionary<string, FileUpdate> FileReplacements { get; set; }

        public Dictionary<string, FileUpdate> FileUpdates { get; set; }

        public Dictionary<string, FileUpdate> FileNewOnes { get; set; }

        /// <summary>
        /// Set by DownloadUpdate when a download fails and never cleared, so a value may stem from
        /// an earlier call.
        /// </summary>
        public string LastError { get; set; }

        /// <summary>
        /// Clears the result maps, then picks the remote list by Content: product uses the
        /// databases URL and .qpd files, symbols uses the 2dsymbols URL and .mcs files. Only the
        /// program keys mcaca, mcbrx and mcrev are handled, all three alike; any other Content or
        /// program leaves the maps empty. Content and SelectedProgram must not be null, and
        /// PathInUserComputer must be set, or the compare call throws.
        /// </summary>
        public void CompareUpdates()
        {
            FileReplacements = new Dictionary<string, FileUpdate>();
            FileUpdates = new Dictionary<string, FileUpdate>();
            FileNewOnes = new Dictionary<string, FileUpdate>();

            if (this.Content.Equals("product") && this.SelectedProgram.Equals("mcaca"))
            {
                this.RemoteUrl = this.Location.ListURLs["databases"];
                this.CompareProductDatabaseUpdates();
            }

            if (this.Content.Equals("product") && this.SelectedProgram.Equals("mcbrx"))
            {
                this.RemoteUrl = this.Location.ListURLs["databases"];
                this.CompareProductDatabaseUpdates();
            }

            if (this.Content.Equals("product") && this.SelectedProgram.Equals("mcrev"))
            {
                this.RemoteUrl = this.Location.ListURLs["databases"];
                this.CompareProductDatabaseUpdates();
            }

            if (this.Content.Equals("symbols") && this.SelectedProgram.Equals("mcaca"))
            {
                this.RemoteUrl = this.Location.ListURLs["2dsymbols"];
                this.Compare2DSymbolsUpdates();
            }

            if (this.Content.Equals("symbols") && this.SelectedProgram.Equals("mcbrx"))
            {
                this.RemoteUrl = this.Location.ListURLs["2dsymbols"];
                this.Compare2DSymbolsUpdates();
            }

            if (this.Content.Equals("symbols") && this.SelectedProgram.Equals("mcrev"))
            {
                this.RemoteUrl = this.Location.ListURLs["2dsymbols"];
                this.Compare2DSymbolsUpdates();
            }
        }

        /// <summary>
        /// Saves every entry of fileTable, including modes and dates changed since the compare,
        /// through UpdateInfoWriter into the data folder. Does nothing before a compare or without
        /// a path.
        /// </summary>
        public void UpdateInfo()
        {
            if (fileTable != null && !string.IsNullOrEmpty(this.PathInUserComputer))
            {
                List<FileItem> itemList = new List<FileItem>();

                foreach (FileItem item in fileTable.Values)
                {
                    itemList.Add(item);
                }

                UpdateInfoWriter writer = new UpdateInfoWriter();
                writer.DataDirectory = this.PathInUserComputer;
                writer.WriteUpdateInfo(itemList);
            }
        }

        public bool DownloadUpdate(FileUpdate fileUpdate)
        {
            return DownloadUpdate(fileUpdate, false);
        }

        /// <summary>
        /// Downloads one remote file into the data folder and records it in fileTable. Returns true
        /// only when a non-empty file of the expected size was copied in; otherwise LastError says
        /// why. Returns false at once, without a request, when no compare has built fileTable or
        /// the data path is empty.
        /// </summary>
        public bool DownloadUpdate(FileUpdate fileUpdate, bool removeReplacement)
        {
            bool result = false;

            if (fileTable != null && this.PathInUserComputer != null && !this.PathInUserComputer.Equals(string.Empty))
            {
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        client.Headers.Add("User-Agent", "McCheckForUpdates/2023_UR1");

                        // GetTempFileName creates an empty file, so opening it in Append mode
                        // writes from its start. The download goes there first so a short or empty
                        // download never reaches the target file.
                        string tempPath = Path.GetTempFileName();

                        string fileName = Path.GetFileName(fileUpdate.Name);
                        // Only the file name part of fileUpdate.Name is kept, so any folders in
                        // the remote name are dropped.
                        string outputPath = this.PathInUserComputer + @"\" + fileName;

                        Stream inputStream = client.OpenRead(fileUpdate.URL);
                        FileStream outputStream = File.Open(tempPath, FileMode.Append);
                        Utility.StreamCopy(inputStream, outputStream);

                        inputStream.Close();

                        outputStream.Flush();
                        outputStream.Close();

                        DateTime updateTime = fileUpdate.Date;

                        // A date with time 00:00 is stamped on the file as 12:00 that day;
                        // fileTable still gets the original date.
                        if (fileUpdate.Date.Hour == 0)
                        {
                            if (fileUpdate.Date.Minute == 0)
                            {
                                updateTime = fileUpdate.Date.AddHours(12);
                            }
                        }

                        FileInfo tempFileInfo = new FileInfo(tempPath);

                        if (tempFileInfo.Length != 0)
                        {
                            // A Size of 0 means no expected size and skips the check. With Size
                            // 1200 and 1199 bytes received, LastError reports both numbers and
                            // nothing is copied.
                            if (fileUpdate.Size == 0 || tempFileInfo.Length == fileUpdate.Size)
                            {
                                File.Copy(tempPath, outputPath, true);
                                File.SetCreationTime(outputPath, updateTime);
                                File.SetLastWriteTime(outputPath, updateTime);

                                // A known file keeps its UpdateMode and only gets its name and
                                // date refreshed. A file new to the table starts as Ask, and only
                                // in that case are the files it replaces handled.
                                if (fileTable.ContainsKey(fileName.ToLower()))
                                {
                                    fileTable[fileName.ToLower()].Name = fileName;
                                    fileTable[fileName.ToLower()].Date = fileUpdate.Date;
                                }
                                else
                                {
                                    FileItem item = new FileItem();
                                    item.Name = fileName;
                                    item.Date = fileUpdate.Date;
                                    item.UpdateMode = "Ask";
                                    fileTable.Add(fileName.ToLower(), item);

                                    IList<string> replaces = fileUpdate.Replaces;

                                    if (replaces != null && replaces.Count > 0)
                                    {
                                        foreach (string replacement in replaces)
                                        {
                                            if (fileTable.ContainsKey(replacement.ToLower()))
                                            {
                                                FileItem replacementItem = fileTable[replacement.ToLower()];

                                                // A replaced file whose mode is no is neither
                                                // deleted nor reset.
                                                if (!replacementItem.UpdateMode.ToLower().Equals("no"))
                                                {
                                                    if (removeReplacement)
                                                    {
                                                        // If deleting fails the entry stays in fileTable,
                                                        // since Remove runs only after Delete succeeds.
                                                        try
                                                        {
                                                            string replacementName = Path.GetFileName(replacement);
                                                            File.Delete(this.PathInUserComputer + @"\" + replacementName);
                                                            fileTable.Remove(replacement.ToLower());
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    else
                                                    {
                                                        replacementItem.UpdateMode = "Ask";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                result = true;
                            }
                            else
                            {
                                this.LastError = string.Format(Properties.Resources.FileSizeNotMatch, tempFileInfo.Length, fileUpdate.Size);
                            }
                        }
                        else
                        {
                            this.LastError = Properties.Resources.DownloadedFileSizeZero;
                        }

                        // The temp file is removed after both a successful copy and a rejected
                        // download; a failure to delete it is ignored.
                        if (File.Exists(tempPath))
                        {
                            try
                            {
                                File.Delete(tempPath);
                            }
                            catch (Exception)
                            {
                                //// Continue
                            }
                        }

                        return result;
                    }
                    catch (Exception e)
                    {
                        this.LastError = e.Message;
                        return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the other lookups, the key is used as given, so callers pass the lowercased name.
        /// Returns the default DateTime when the table is null or has no such entry.
        /// </summary>
        public DateTime InstalledFileDate(string fileitem)
        {
            DateTime result = new DateTime();

            if (fileTable != null)
            {
                if (fileTable.ContainsKey(fileitem))
                {
                    result = fileTable[fileitem].Date;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the mode of an entry, adding one with only name and mode when the file is unknown,
        /// so a mode can be kept for a file not yet present. The mode text is stored as given, and
        /// the compare code matches no case-insensitively.
        /// </summary>
        public void SetUpdateMode(string filename, string mode)
        {
            if (fileTable != null)
            {
                if (fileTable.ContainsKey(filename.ToLower()))
                {
                    fileTable[filename.ToLower()].UpdateMode = mode;
                }
                else
                {
                    FileItem item = new FileItem();
                    item.Name = filename;
                    item.UpdateMode = mode;
                    fileTable.Add(filename.ToLower(), item);
                }
            }
        }

        /// <summary>
        /// Sets every entry, including those marked no, back to Ask. Only the FileItem objects
        /// change, not the dictionary, so enumerating Keys while doing this is allowed.
        /// </summary>
        public void ResetUpdateModes()
        {
            if (fileTable != null)
            {
                foreach (string fileItem in fileTable.Keys)
                {
                    fileTable[fileItem].UpdateMode = "Ask";
                }
            }
        }

        /// <summary>
        /// Relies on CompareUpdates having created the result maps and set RemoteUrl; called first
        /// on its own, its Add calls meet null maps. Without a data folder it throws
        /// ApplicationException, with a label for the selected program appended to the message.
        /// </summary>
        public void CompareProductDatabaseUpdates()
        {
            if (!string.IsNullOrEmpty(this.PathInUserComputer))
            {
                AccessCheck.CheckAllAccess(this.PathInUserComputer);

                FileItemReader reader = new FileItemReader();
                reader.DataDirectory = this.PathInUserComputer;
                reader.Extension = ".qpd";

                List<FileItem> userFiles = reader.ReadItems();
                fileTable = new Dictionary<string, FileItem>();
                foreach (FileItem item in userFiles)
                {
                    // Add throws when two local items have names that differ only in letter case.
                    fileTable.Add(item.Name.ToLower(), item);
                }

                List<FileUpdate> remoteFiles = FileUpdateReader.ReadFileUpdates(this.RemoteUrl);
                foreach (FileUpdate fileUpdate in remoteFiles)
                {
                    // To be considered, a remote entry must have the .qpd extension, share a
                    // discipline with Disciplines and fit the version bounds.
                    bool matches = Path.GetExtension(fileUpdate.Name).ToLower().Equals(".qpd");

                    matches = matches && DisciplineMatch(fileUpdate.Disciplines);

                    // Version bounds apply only when both the selected program and version are
                    // set. Every entry in Programs named like SelectedProgram must match; entries
                    // for other programs are ignored, and with no such entry there is no version
                    // limit.
                    if (!string.IsNullOrEmpty(this.SelectedProgramVersion) && !string.IsNullOrEmpty(this.SelectedProgram) && fileUpdate.Programs != null)
                    {
                        foreach (ProgramVersion programVersion in fileUpdate.Programs)
                        {
                            if (!string.IsNullOrEmpty(programVersion.ProgramName) && programVersion.ProgramName.Equals(SelectedProgram))
                            {
                                matches = matches && VersionMatch(programVersion);
                            }
                        }
                    }

                    if (matches)
                    {
                        bool replacesFound = false;
                        string file = Path.GetFileName(fileUpdate.Name).ToLower();

                        if (fileTable.ContainsKey(file))
                        {
                            FileItem fileItem = fileTable[file];

                            // Offered only when the remote date is strictly later and the local
                            // mode is not no; equal dates give nothing.
                            if (!fileItem.UpdateMode.ToLower().Equals("no") && (fileItem.Date < fileUpdate.Date))
                            {
                                FileUpdates.Add(file, fileUpdate);
                            }
                        }
                        else
                        {
                            // A remote file absent locally becomes a replacement if any name in
                            // Replaces exists locally with a mode other than no, and only one
                            // entry per file is added. If every such local file is marked no,
                            // replacesFound is still set, so the file is offered neither as a
                            // replacement nor as new. FileUpdates.Add and FileNewOnes.Add throw if
                            // the remote list names a file twice.
                            foreach (string replacement in fileUpdate.Replaces)
                            {
                                if (fileTable.ContainsKey(replacement.ToLower()) && !FileReplacements.ContainsKey(file))
                                {
                                    replacesFound = true;

                                    if (!fileTable[replacement.ToLower()].UpdateMode.ToLower().Equals("no"))
                                    {
                                        FileReplacements.Add(file, fileUpdate);
                                    }
                                }
                            }

                            if (!replacesFound)
                            {
                                FileNewOnes.Add(file, fileUpdate);
                            }
                        }
                    }
                }
            }
            else
            {
                // Builds the error label from the program key; an unknown key leaves it empty.
                string mca = string.Empty;

                if (this.SelectedProgram.Equals("mcaca"))
                {
                    mca = "(BelviLix for AutoCAD)";
                }

                if (this.SelectedProgram.Equals("mcbrx"))
                {
                    mca = "(BelviLix for BricsCAD)";
                }

                if (this.SelectedProgram.Equals("mcrev"))
                {
                    mca = "(BelviLix for Revit)";
                }

                throw new ApplicationException(Properties.Resources.CanNotFindProductDatabasePath + mca);
            }
        }

        /// <summary>
        /// Takes the same steps as CompareProductDatabaseUpdates, applied to .mcs symbol files, and
        /// throws with the symbols-path message when no data folder is set.
        /// </summary>
        public void Compare2DSymbolsUpdates()
        {
            if (this.PathInUserComputer != null && !this.PathInUserComputer.Equals(string.Empty))
            {
                AccessCheck.CheckAllAccess(this.PathInUserComputer);

                FileItemReader reader = new FileItemReader();
                reader.DataDirectory = this.PathInUserComputer;
                reader.Extension = ".mcs";

                List<FileItem> userFiles = reader.ReadItems();
                fileTable = new Dictionary<string, FileItem>();
                foreach (FileItem item in userFiles)
                {
                    fileTable.Add(item.Name.ToLower(), item);
                }

                List<FileUpdate> remoteFiles = FileUpdateReader.ReadFileUpdates(this.RemoteUrl);

                foreach (FileUpdate fileUpdate in remoteFiles)
                {
                    bool matches = Path.GetExtension(fileUpdate.Name).ToLower().Equals(".mcs");

                    matches = matches && DisciplineMatch(fileUpdate.Disciplines);

                    if (!string.IsNullOrEmpty(this.SelectedProgramVersion) && !string.IsNullOrEmpty(this.SelectedProgram) && fileUpdate.Programs != null)
                    {
                        foreach (ProgramVersion programVersion in fileUpdate.Programs)
                        {
                            if (!string.IsNullOrEmpty(programVersion.ProgramName) && programVersion.ProgramName.Equals(this.SelectedProgram))
                            {
                                matches = matches && VersionMatch(programVersion);
                            }
                        }
                    }

                    if (matches)
                    {
                        bool replacesFound = false;
                        string file = Path.GetFileName(fileUpdate.Name).ToLower();

                        if (fileTable.ContainsKey(file))
                        {
                            FileItem fileItem = fileTable[file];

                            if (!fileItem.UpdateMode.ToLower().Equals("no") && fileItem.Date < fileUpdate.Date)
                            {
                                FileUpdates.Add(file, fileUpdate);
                            }
                        }
                        else
                        {
                            foreach (string replacement in fileUpdate.Replaces)
                            {
                                if (fileTable.ContainsKey(replacement.ToLower()) && !FileReplacements.ContainsKey(file))
                                {
                                    replacesFound = true;

                                    if (!fileTable[replacement.ToLower()].UpdateMode.ToLower().Equals("no"))
                                    {
                                        FileReplacements.Add(file, fileUpdate);
                                    }
                                }
                            }

                            if (!replacesFound)
                            {
                                FileNewOnes.Add(file, fileUpdate);
                            }
                        }
                    }
                }
            }
            else
            {
                string mca = string.Empty;

                if (this.SelectedProgram.Equals("mcaca"))
                {
                    mca = "(BelviLix for AutoCAD)";
                }

                if (this.SelectedProgram.Equals("mcbrx"))
                {
                    mca = "(BelviLix for BricsCAD)";
                }

                if (this.SelectedProgram.Equals("mcrev"))
                {
                    mca = "(BelviLix for Revit)";
                }

                throw new ApplicationException(Properties.Resources.CanNotFindSymbolsPath + mca);
            }
        }

        /// <summary>
        /// Returns true when the remote list is null or empty, meaning no restriction, or when any
        /// of its entries is in Disciplines, compared case-sensitively. With list {A, B} and
        /// Disciplines {B} the result is true. A null Disciplines is replaced by an empty list on
        /// the instance.
        /// </summary>
        private bool DisciplineMatch(IList<string> list)
        {
            bool ret = false;

            if (list == null)
            {
                list = new List<string>();
            }

            if (this.Disciplines == null)
            {
                this.Disciplines = new List<string>();
            }

            if (list.Count == 0)
            {
                // no restrictions
                ret = true;
            }
            else
            {
                foreach (string discipline in list)
                {
                    if (this.Disciplines.Contains(discipline))
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Compares "major.minor" versions part by part as integers, so 2019.9 is lower than
        /// 2019.10. The minimum is inclusive and so is the maximum. A selected version without a
        /// dot, or with a zero major part, never matches, and a minimum without a dot leaves the
        /// result false.
        /// </summary>
        private bool VersionMatch(ProgramVersion version)
        {
            bool ret = false;
            int p1 = 0;
            int p2 = 0;

            // Splits at the first dot, so 2019.10 gives p1 2019 and p2 10. Non-numeric parts make
            // int.Parse throw, and so does a value with two dots such as 2019.1.2.
            if (!string.IsNullOrEmpty(this.SelectedProgramVersion) && this.SelectedProgramVersion.Contains("."))
            {
                int dotIdex = this.SelectedProgramVersion.IndexOf(".");
                string ver2 = this.SelectedProgramVersion.Substring(dotIdex + 1);
                p1 = int.Parse(this.SelectedProgramVersion.Substring(0, dotIdex));
                p2 = int.Parse(ver2);
            }

            if (p1 == 0)
            {
                return false;
            }

            if (string.IsNullOrEmpty(version.ProgramMinVersion))
            {
                ret = true;
            }
            else
            {
                if (version.ProgramMinVersion.Contains("."))
                {
                    int dotIdex = version.ProgramMinVersion.IndexOf(".");
                    string minVer2 = version.ProgramMinVersion.Substring(dotIdex + 1);
                    int minVer1 = int.Parse(version.ProgramMinVersion.Substring(0, dotIdex));
                    int minVer2Int = int.Parse(minVer2);

                    // Minimum check: 2019.9 passes for selected 2019.10 because the minor parts
                    // compare as 9 <= 10; a minimum with a higher major part leaves ret false.
                    if (minVer1 == p1 && minVer2Int <= p2)
                    {
                        ret = true;
                    }
                    else
                    {
                        if (minVer1 < p1)
                        {
                            ret = true;
                        }
                    }
                }
            }

            // A maximum without a dot is ignored. Selected 2019.10 stays matched with maximum
            // 2019.12. It fails with 2019.9 because 9 < 10, and with 2018.20 because 2018 < 2019.
            if (!string.IsNullOrEmpty(version.ProgramMaxVersion) && version.ProgramMaxVersion.Contains("."))
            {
                int dotIdex = version.ProgramMaxVersion.IndexOf(".");
                string maxVer2 = version.ProgramMaxVersion.Substring(dotIdex + 1);
                int maxVer1 = int.Parse(version.ProgramMaxVersion.Substring(0, dotIdex));
                int maxVer2Int = int.Parse(maxVer2);

                if (maxVer1 == p1 && maxVer2Int < p2)
                {
                    ret = false;
                }
                else
                {
                    if (maxVer1 < p1)
                    {
                        ret = false;
                    }
                }
            }

            return ret;
        }
    }
}
