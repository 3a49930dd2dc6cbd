/*
 * Decides which install packs from a location's feeds apply to this machine and sorts them into
 * result lists. Each Check method reads one feed through InstallPackReader and reads the installed
 * product GUIDs from the machine uninstall registry keys. It filters the packs by CPU
 * architecture, selected program and version, and disciplines, then compares their Id and Replaces
 * GUIDs with the installed ones. Each method recreates its own output lists, so the results of an
 * earlier call are discarded. Packs that require maintenance are kept only when the licence check
 * returns an activation ID, which is appended to their URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using MaintenanceCheck;
using LicenseCheckUtils;

namespace CheckForUpdatesLib
{
    public class InstallPackCompare
    {
        /// <summary>
        /// A program name such as mcaca, mcbrx or mcrev. When it is null or empty, any of those
        /// three matches in the compatibility checks, but the maintenance paths call Equals on it
        /// and need it set.
        /// </summary>
        public String SelectedProgram { get; set; }
        /// <summary>
        /// Expected as major.minor, for example 24.1; when it is empty VersionMatch fails, and
        /// CheckPlugins matches by SelectedPlatformVersion instead.
        /// </summary>
        public String SelectedProgramVersion { get; set; }

        /// <summary>
        /// Must be set before any Check method is called; its ListURLs must contain the list name
        /// that each method reads, or the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public Location Location { get; set; }
        /// <summary>
        /// The user's disciplines; DisciplineMatch replaces null with an empty list.
        /// </summary>
        public IList<String> Disciplines { get; set; }

        public IList<InstallPack> AvailableLocalizations { get; set; }
        public IList<InstallPack> UpdatedLocalizations { get; set; }

        public IList<InstallPack> AvailableUpdates { get; set; }
        public IList<InstallPack> UpdatedUpdates { get; set; }

        /// <summary>The host's own version (e.g. Revit "2024"), matched when no product version is known.</summary>
        public String SelectedPlatformVersion { get; set; }

        public IList<InstallPack> AvailablePlugins { get; set; }
        public IList<InstallPack> UpdatedPlugins { get; set; }
        public IList<InstallPack> InstalledPlugins { get; set; }

        /// <summary>
        /// Sorts the location's "plugins" list into installed ones (Id installed), updates (Id not
        /// installed, replaces an installed GUID, kept in PreviousInstallGuid) and new ones.
        /// A plug-in that requires maintenance is offered for download only with an activation ID,
        /// as in CheckBelviLixUpdates. With onlyUpdates the new and installed lists stay empty.
        /// </summary>
        public void CheckPlugins(bool onlyUpdates)
        {
            AvailablePlugins = new List<InstallPack>();
            UpdatedPlugins = new List<InstallPack>();
            InstalledPlugins = new List<InstallPack>();

            // Both the feed and the registry are read again on every call, so the results reflect
            // the current install state.
            IList<InstallPack> list = InstallPackReader.ReadUpdates(Location.ListURLs["plugins"]);
            IList<String> installed = ReadInstalled();

            foreach (InstallPack plugin in list)
            {
                // Plug-ins whose Id did not normalize to a GUID are never offered.
                if (plugin.Id == null || !CheckPluginCompability(plugin) || !DisciplineMatch(plugin.Disciplines))
                {
                    continue;
                }
                if (installed.Contains(plugin.Id))
                {
                    if (!onlyUpdates)
                    {
                        InstalledPlugins.Add(plugin);
                    }
                    continue;
                }
                // Takes the first replaced GUID that is installed: for Replaces [A, B] with only B
                // installed it is B, and with neither installed it stays null.
                plugin.PreviousInstallGuid = plugin.Replaces.FirstOrDefault(installed.Contains);
                // HasMaintenanceFor runs last because it may append the activation ID to URL; it
                // is reached only by plug-ins that would otherwise be listed.
                if ((plugin.PreviousInstallGuid == null && onlyUpdates) || !HasMaintenanceFor(plugin))
                {
                    continue;
                }
                if (plugin.PreviousInstallGuid != null)
                {
                    UpdatedPlugins.Add(plugin);
                }
                else
                {
                    AvailablePlugins.Add(plugin);
                }
            }
        }

        /// <summary>
        /// With a product version the plug-in is matched like an update. Without one, an entry for
        /// the selected program must hold SelectedPlatformVersion between its min and max years.
        /// </summary>
        private Boolean CheckPluginCompability(InstallPack plugin)
        {
            // A product version, or a plug-in with no program entries, defers to CheckCompability,
            // which also checks CPU architecture; the year path below does not.
            if (!String.IsNullOrEmpty(SelectedProgramVersion) || plugin.Programs.Count == 0)
            {
                return CheckCompability(plugin);
            }
            // SelectedPlatformVersion must hold a whole number here, or int.Parse throws
            // FormatException.
            int platform = int.Parse(SelectedPlatformVersion);
            // Only the part before the first dot is compared. With platform 2024, a minimum of
            // 2023.1 gives 2023 <= 2024 and a maximum of 2025 gives 2025 >= 2024, so the entry
            // matches; an empty bound is open.
            return plugin.Programs.Any(program => SelectedProgram.Equals(program.ProgramName)
                && (String.IsNullOrEmpty(program.ProgramMinVersion) || int.Parse(program.ProgramMinVersion.Split('.')[0]) <= platform)
                && (String.IsNullOrEmpty(program.ProgramMaxVersion) || int.Parse(program.ProgramMaxVersion.Split('.')[0]) >= platform));
        }

        /// <summary>
        /// True when no maintenance is required, or when the licence gives an activation ID, which
        /// is then appended to the download URL.
        /// </summary>
        private Boolean HasMaintenanceFor(InstallPack plugin)
        {
            if (!plugin.MaintenanceRequired)
            {
                return true;
            }
            LicenseCheck maint = new LicenseCheck(false);
            // Only mcaca selects Platform.ACA here; every other program name uses the remaining
            // platform value.
            String maintid = maint.HasMaintenance(SelectedProgram.Equals("mcaca") ? Platform.ACA : Platform.Revit);
            if (maintid == null)
            {
                return false;
            }
            // Packs are read fresh on each call, so the activation ID is appended to a URL only
            // once per read.
            plugin.URL = plugin.URL + "&activationId=" + maintid;
            return true;
        }

        /// <summary>
        /// Builds UpdatedUpdates from the update list. An update qualifies when it replaces an
        /// installed GUID, is compatible, matches the disciplines and has a higher DisplayVersion
        /// than the installed product.
        /// </summary>
        public void CheckBelviLixUpdates()
        {
            AvailableUpdates = new List<InstallPack>();
            UpdatedUpdates = new List<InstallPack>();

            IList<InstallPack> updatelist = InstallPackReader.ReadUpdates(Location.ListURLs["BelviLixUpdate"]);
            IList<String> installlist = ReadInstalled();

            foreach (InstallPack update in updatelist)
            {
                // Entries without Replaces cannot be updates and are skipped.
                if (update.Replaces != null)
                {
                    bool replaceNeeded = false;
                    foreach (String replaces in update.Replaces)
                    {
                        // Compatibility and disciplines do not depend on the GUID, but they are
                        // checked again for each installed one.
                        if (installlist.Contains(replaces) && 
                            CheckCompability(update) && 
                            DisciplineMatch(update.Disciplines))
                        {
                            replaceNeeded = false;
                            String productVersion = ReadDisplayVersion(replaces);
                            // A missing version on either side leaves replaceNeeded false, so the
                            // update is not offered.
                            if (productVersion != null && update.DisplayVersion != null)
                            {
                                String[] splitted = productVersion.Split('.');
                                String[] splitUpdate = update.DisplayVersion.Split('.');
                                // Versions with different numbers of parts, such as 3.2 against
                                // 3.2.1, are never treated as newer.
                                if (splitted.Length == splitUpdate.Length)
                                {
                                    // Compares part by part and stops at the first difference.
                                    // Installed 3.2.9 with update 3.3.0 is equal at the first
                                    // part, then 3 > 2 sets replaceNeeded. Installed 3.2.0 with
                                    // update 3.1.9 stops at 1 < 2 with no replacement. Equal
                                    // versions leave it false.
                                    for (int i = 0; i < splitted.Length; i++)
                                    {
                                        int number = int.Parse(splitted[i]);
                                        if (int.Parse(splitUpdate[i]) > number)
                                        {
                                            replaceNeeded = true;
                                            break;
                                        }
                                        if (int.Parse(splitUpdate[i]) < number)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            if (replaceNeeded)
                            {
                                String maintid;
                                // When maintenance is required and no activation ID is returned,
                                // the update is dropped without an error.
                                if (update.MaintenanceRequired)
                                {
                                    LicenseCheck maint = new LicenseCheck(false);
                                    // The platform for the licence check follows SelectedProgram,
                                    // with one branch each for mcaca, for mcbrx and for any other
                                    // name.
                                    if (SelectedProgram.Equals("mcaca"))
                                    {
                                        maintid = maint.HasMaintenance(Platform.ACA);
                                    }
                                    else if (SelectedProgram.Equals("mcbrx"))
                                    {
                                        maintid = maint.HasMaintenance(Platform.Brx);
                                    }
                                    else
                                    {
                                        maintid = maint.HasMaintenance(Platform.Revit);
                                    }
                                    
                                    if (maintid != null)
                                    {
                                        update.URL = update.URL + "&activationId=" + maintid;
                                        UpdatedUpdates.Add(update);
                                    }
                                }
                                else
                                {
                                    UpdatedUpdates.Add(update);
                                }
                                // Stops after the first installed GUID that needs replacing, so an
                                // update that replaces several installed products is listed at
                                // most once.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts localizations whose Id is not yet installed. Those with no Replaces, or with none
        /// of them installed, are new; those with any replaced GUID installed are updates. CPU
        /// architecture is not checked for localizations.
        /// </summary>
        public void CheckLocalizations()
        {
            AvailableLocalizations = new List<InstallPack>();
            UpdatedLocalizations = new List<InstallPack>();

            IList<InstallPack> list = InstallPackReader.ReadUpdates(Location.ListURLs["localizations"]);
            IList<String> installed = ReadInstalled();

            foreach (InstallPack localization in list)
            {
                if (localization.Id != null && !installed.Contains(localization.Id))
                {
                    if (CheckLocaleCompability(localization) && DisciplineMatch(localization.Disciplines))
                    {
                        if (localization.Replaces == null || localization.Replaces.Count == 0 )
                        {
                            AvailableLocalizations.Add(localization);
                        }
                        else 
                        {
                            if (CheckReplacements(installed, localization))
                            {
                                UpdatedLocalizations.Add(localization);
                            }
                            else
                            {
                                AvailableLocalizations.Add(localization);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the upper-case GUID subkeys in braces from the machine uninstall key; the same
        /// GUID can appear twice when both registry views list it.
        /// </summary>
        private IList<String> ReadInstalled()
        {
            List<String> installedProducts = new List<String>();
            String path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            installedProducts.AddRange(GetGuidSubKeyList(path));

            // In a 32-bit process Windows redirects the first path to the 32-bit view, so the
            // explicit Wow6432Node read is needed only from a 64-bit process.
            if (Commons.Is64BitProcess)
            {
                path = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                installedProducts.AddRange(GetGuidSubKeyList(path));
            }

            return installedProducts;
        }

        /// <summary>
        /// Tries the native uninstall key first and falls back to Wow6432Node only when that key is
        /// absent. Returns String.Empty when neither key exists, and null when the key has no
        /// DisplayVersion value.
        /// </summary>
        private String ReadDisplayVersion(String guid)
        {
            String displayVersion = String.Empty;

            RegistryKey local = Registry.LocalMachine;
            RegistryKey key = null;
            String path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + guid;
            key = local.OpenSubKey(path);
            if (key != null)
            {
                displayVersion = (String)key.GetValue("DisplayVersion");
            }
            else
            {
                path = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + guid;
                key = local.OpenSubKey(path);
                if (key != null)
                {
                    displayVersion = (String)key.GetValue("DisplayVersion");
                }
            }
            return displayVersion;
        }

        /// <summary>
        /// Both the CPU architecture and the program must fit. A 64-bit process accepts empty,
        /// 64-bit and All; a 32-bit process accepts empty, 32-bit and All; any other text is
        /// incompatible.
        /// </summary>
        private Boolean CheckCompability(InstallPack installPack)
        {
            Boolean isCompability = false;
            Boolean programCompability = false;
                        
            if (Commons.Is64BitProcess)
            {
                if (installPack.CpuArchitecture == null ||
                    installPack.CpuArchitecture.Equals(String.Empty))
                {
                    isCompability = true;
                }
                else if (installPack.CpuArchitecture.Equals("64-bit"))
                {
                    isCompability = true;
                }
                else if (installPack.CpuArchitecture.Equals("All"))
                {
                    isCompability = true;
                }
            }
            else
            {
                if (String.IsNullOrEmpty(installPack.CpuArchitecture) || installPack.CpuArchitecture.Equals("32-bit"))
                {
                    isCompability = true;
                }
                else if (installPack.CpuArchitecture.Equals("All"))
                {
                    isCompability = true;
                }
            }

            // With no program entries the pack fits every program; otherwise at least one matching
            // entry must pass VersionMatch.
            if (installPack.Programs.Count > 0)
            {
                foreach (ProgramVersion program in installPack.Programs)
                {
                    Boolean programMatch = false;
                    // With no selected program, any entry for mcaca, mcbrx or mcrev counts as a
                    // match.
                    if (SelectedProgram == null || SelectedProgram.Equals(String.Empty))
                    {
                        if (program.ProgramName.Equals("mcaca") ||
                            program.ProgramName.Equals("mcbrx") ||
                            program.ProgramName.Equals("mcrev"))
                        {
                            programMatch = true;
                        }
                    }
                    else if (SelectedProgram.Equals(program.ProgramName))
                    {
                        programMatch = true;
                    }
                    if (programMatch)
                    {
                        programCompability = programCompability || VersionMatch(program);
                    }
                }
            }
            else
            {
                programCompability = true;
            }
            return programCompability && isCompability;
        }

        /// <summary>
        /// The same program and version test as CheckCompability, without the CPU architecture
        /// check.
        /// </summary>
        private Boolean CheckLocaleCompability(InstallPack localization)
        {
            Boolean isCompability = false;

            if (localization.Programs.Count > 0)
            {
                foreach (ProgramVersion program in localization.Programs)
                {
                    Boolean programMatch = false;
                    if (SelectedProgram == null || SelectedProgram.Equals(String.Empty))
                    {
                        if (program.ProgramName.Equals("mcaca") ||
                            program.ProgramName.Equals("mcbrx") ||
                            program.ProgramName.Equals("mcrev") )
                        {
                            programMatch = true;
                        }
                    }
                    else if (SelectedProgram.Equals(program.ProgramName))
                    {
                        programMatch = true;
                    }
                    if (programMatch)
                    {
                        isCompability = isCompability || VersionMatch(program);
                    }
                }
            }
            else
            {
                isCompability = true;
            }
            return isCompability;
        }

        /// <summary>
        /// Keeps only subkey names shaped like a GUID in braces, 38 characters in all, upper-cased
        /// so they compare exactly with the GUIDs that InstallPackReader normalizes.
        /// </summary>
        private IList<String> GetGuidSubKeyList(String key)
        {
            IList<String> subKeys = new List<string>();
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(key);
            
            String[] subKey = registryKey.GetSubKeyNames();

            foreach (String k in subKey)
            {
                String s = k.ToUpper();
                if (s.Length == 38 && s.StartsWith("{") && s.EndsWith("}"))
                {
                    subKeys.Add(s);
                }
            }
            registryKey.Close();

            return subKeys;
        }

        private Boolean CheckReplacements(IList<String> installed, InstallPack installPack)
        {
            Boolean isOk = false;
            // True when any replaced GUID is installed; the loop checks all of them, but one hit
            // is enough.
            foreach (String replace in installPack.Replaces)
            {
                if (installed.Contains(replace))
                {
                    isOk = true;
                }
            }
            return isOk;
        }

        /// <summary>
        /// An empty or null list on the pack matches every user; otherwise one shared discipline is
        /// enough.
        /// </summary>
        private Boolean DisciplineMatch(IList<String> list)
        {
            Boolean match = false;

            if (list == null)
            {
                list = new List<string>();
            }
            
            if (Disciplines == null)
            {
                // Because the property itself is assigned here, a null Disciplines stays replaced
                // for later calls too.
                Disciplines = new List<string>();
            }
            
            if (list.Count == 0)
            {
                match = true;
            }
            else
            {
                foreach (String discipline in list)
                {
                    if (Disciplines.Contains(discipline))
                    {   
                      match = true;
                      break;
                    }
                }
            }
            return match;
        }

        /// <summary>
        /// Returns false when SelectedProgramVersion is missing, has no dot or has major 0.
        /// Otherwise the minimum must be at most the selected version and the maximum at least it,
        /// each compared by major number, then minor.
        /// </summary>
        private Boolean VersionMatch(ProgramVersion version)
        {
            Boolean match = false;

            int majorVersion = 0;
            int minorVersion = 0;
            // Everything after the first dot is parsed as the minor number, so 24.1 gives major 24
            // and minor 1.
            if (SelectedProgramVersion != null && !SelectedProgramVersion.Equals(String.Empty) && SelectedProgramVersion.Contains("."))
            {
                int pointIndex = SelectedProgramVersion.IndexOf(".");
                String minor = SelectedProgramVersion.Substring(pointIndex + 1);
                majorVersion = int.Parse(SelectedProgramVersion.Substring(0, pointIndex));
                minorVersion = int.Parse(minor);
            }

            if ( majorVersion == 0 )
            {
                return false;
            }

            // Check minimum
            if (version.ProgramMinVersion == null || version.ProgramMinVersion.Equals(String.Empty))
            {
                // An empty minimum is open; a minimum without a dot skips both branches and leaves
                // match false.
                match = true;
            }
            else if (version.ProgramMinVersion.Contains("."))
            {
                // With selected 24.1, a minimum of 24.0 or 23.5 matches and 24.2 does not.
                int pointIndex = version.ProgramMinVersion.IndexOf(".");
                String minor = version.ProgramMinVersion.Substring(pointIndex + 1);
                int programMajorMin = int.Parse(version.ProgramMinVersion.Substring(0, pointIndex));
                int programMinorMin = int.Parse(minor);
                if (programMajorMin == majorVersion && programMinorMin <= minorVersion)
                {
                    match = true;
                }
                else if (programMajorMin < majorVersion)
                {
                    match = true;
                }
            }
            // Check maximum
            if (version.ProgramMaxVersion != null && version.ProgramMaxVersion.Contains("."))
            {
                // A maximum with no dot is ignored. With selected 24.1, a maximum of 24.0 or 23.9
                // clears the match, while 24.1 and 25.0 keep it.
                int pointIndex = version.ProgramMaxVersion.IndexOf(".");
                String minor = version.ProgramMaxVersion.Substring(pointIndex + 1);
                int programMajorMax = int.Parse(version.ProgramMaxVersion.Substring(0, pointIndex));
                int programMinorMax = int.Parse(minor);
                if (programMajorMax == majorVersion && programMinorMax < minorVersion)
                {
                    match = false;
                }
                else if (programMajorMax < majorVersion)
                {
                    match = false;
                }
            }

            return match;
        }
    }
}
