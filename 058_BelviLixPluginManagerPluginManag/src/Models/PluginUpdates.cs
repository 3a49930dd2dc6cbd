/*
 * Asks InstallPackCompare which plugins are new, updated or installed for the chosen program, then
 * turns each InstallPack into a PluginLocalizDisplayModel row. SetProgramAndReadLocations must run
 * first, because CheckPluginUpdates reads the program name and server locations from the shared
 * LocationReader. Rows are appended as all new plugins, then all updates, then all installed
 * plugins, each group newest first. A SecurityException is only written to the console.
 */
using System.Collections.Generic;
using System.Security;
using BelviLix.PluginManager.PluginManagerWPF.Utils;
using CheckForUpdates.Utils;
using CheckForUpdatesLib;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
  public class PluginUpdates
  {
    /// <summary>
    /// Shared between the two public methods: it holds the program name and the parsed server
    /// locations.
    /// </summary>
    private LocationReader locationReader;

    private SettingsStorage settingsStorage;

    /// <summary>
    /// Replaced on every CheckPluginUpdates call, so results never carry over from an earlier
    /// check.
    /// </summary>
    private InstallPackCompare installPackComparePlugins;

    private IList<InstallPack> pluginUpdateList;

    private IList<InstallPack> pluginAvailableList;

    private IList<InstallPack> pluginInstalledList;

    public PluginUpdates()
    {
      this.settingsStorage = new SettingsStorage();
      this.locationReader = new LocationReader();
    }

    public List<PluginLocalizDisplayModel> AllPluginDisplayList { get; set; }

    /// <summary>
    /// Sets the program before reading the locations, which may depend on which program is
    /// selected.
    /// </summary>
    public void SetProgramAndReadLocations(string programName)
    {
      this.locationReader.Program = programName;
      this.locationReader.ReadLocations();
    }

    public void CheckPluginUpdates()
    {
      // Check the source server
      string sourceServer = this.settingsStorage.SourceServer;
      // If the configured server is not among the known locations, GetLocation falls back to the
      // first one.
      Location usedLocation = this.GetLocation(sourceServer);

      this.installPackComparePlugins = new InstallPackCompare();
      this.installPackComparePlugins.Location = usedLocation;
      this.installPackComparePlugins.SelectedProgram = this.locationReader.Program;
      // Only "mcrev" takes its version from the settings. Any other program name uses
      // McAca.GetVersion.
      if (this.locationReader.Program == "mcrev")
      {
        string currentProgram = Properties.SettingsPluginMgr.BelviLixVersion;
        string platformVersion = Properties.SettingsPluginMgr.PlatformVersion;
        // With an empty version setting, SelectedProgramVersion is left at whatever
        // InstallPackCompare defaults to.
        if (!string.IsNullOrEmpty(currentProgram))
        {
          this.installPackComparePlugins.SelectedProgramVersion = McRev.GetVersion(currentProgram, platformVersion);
        }
      }
      else
      {
        this.installPackComparePlugins.SelectedProgramVersion = McAca.GetVersion();
      }
      this.installPackComparePlugins.SelectedPlatformVersion = Properties.SettingsPluginMgr.PlatformVersion;
      this.installPackComparePlugins.Disciplines = this.settingsStorage.UsedDisciplines();
      
      try
      {
        // Any exception other than SecurityException thrown from here on leaves the method
        // uncaught.
        this.installPackComparePlugins.CheckPlugins(false);

        // Use localized languages in InstallPacks
        this.AllPluginDisplayList = new List<PluginLocalizDisplayModel>();

        // Add all available InstallPacks to list as plugins are not installed.
        this.pluginAvailableList = this.installPackComparePlugins.AvailablePlugins;
        // Copying the list means the sort does not reorder the list owned by
        // installPackComparePlugins.
        List<InstallPack> pluginAvailableListSorted = new List<InstallPack>(this.pluginAvailableList);
        if (pluginAvailableListSorted.Count > 0)
        {
          // Swapping y and x gives newest first: packs dated 2021 and 2020 end up as 2021, then
          // 2020.
          pluginAvailableListSorted.Sort((x, y) => y.Date.CompareTo(x.Date));
        }
        this.pluginAvailableList = pluginAvailableListSorted;
        foreach (var installPack in this.pluginAvailableList)
        {
          PluginLocalizDisplayModel item = new PluginLocalizDisplayModel();
          // Logos are cached by URL in LogoLoaderWCI, so repeated URLs do not download again.
          item.PluginIcon = LogoLoaderWCI.GetLogo(installPack.LogoURL);
          item.Name = installPack.PluginName;
          item.Description = installPack.Description;
          // Short date strings use the current culture, and PackageSorter parses them back with
          // that same culture.
          item.Date = installPack.Date.ToShortDateString();
          item.CPU = installPack.CpuArchitecture;
          item.Size = installPack.FileSize.ToString();
          item.DocumentURL = installPack.DocumentURL.ToString();
          item.DocumentURL2 = installPack.DocumentURL2.ToString();
          item.PluginLocalizInstallPack = installPack;
          // PackageSorter ranks rows by comparing this localized text, so the resource key must
          // match what it checks.
          item.PluginType = LocalString.Get("NewPlugins");
          item.PluginStatus = SettingsStorage.PluginStatus.Install;
          this.AllPluginDisplayList.Add(item);
        }

        // Update InstallPacks to list as plugins are installed, but there is an update.
        this.pluginUpdateList = this.installPackComparePlugins.UpdatedPlugins;
        pluginAvailableListSorted.Clear();
        pluginAvailableListSorted = new List<InstallPack>(this.pluginUpdateList);
        if (pluginAvailableListSorted.Count > 0)
        {
          pluginAvailableListSorted.Sort((x, y) => y.Date.CompareTo(x.Date));
        }
        this.pluginUpdateList = pluginAvailableListSorted;
        foreach (var installPack in this.pluginUpdateList)
        {
          PluginLocalizDisplayModel item = new PluginLocalizDisplayModel();
          item.PluginIcon = LogoLoaderWCI.GetLogo(installPack.LogoURL);
          item.Name = installPack.PluginName;
          item.Description = installPack.Description;
          item.Date = installPack.Date.ToShortDateString();
          item.CPU = installPack.CpuArchitecture;
          item.Size = installPack.FileSize.ToString();
          item.DocumentURL = installPack.DocumentURL.ToString();
          item.DocumentURL2 = installPack.DocumentURL2.ToString();
          item.PluginLocalizInstallPack = installPack;
          item.PluginType = LocalString.Get("PluginUpdates");
          item.PluginStatus = SettingsStorage.PluginStatus.Update;
          // Only update rows carry the GUID of the install they replace.
          item.PreviousInstallGuid = installPack.PreviousInstallGuid;
          this.AllPluginDisplayList.Add(item);
        }

        // Add InstallPacks to list that are already installed
        this.pluginInstalledList = this.installPackComparePlugins.InstalledPlugins;
        pluginAvailableListSorted.Clear();
        pluginAvailableListSorted = new List<InstallPack>(this.pluginInstalledList);
        if (pluginAvailableListSorted.Count > 0)
        {
          pluginAvailableListSorted.Sort((x, y) => y.Date.CompareTo(x.Date));
        }
        this.pluginInstalledList = pluginAvailableListSorted;
        foreach (var installPack in this.pluginInstalledList)
        {
          PluginLocalizDisplayModel item = new PluginLocalizDisplayModel();
          item.PluginIcon = LogoLoaderWCI.GetLogo(installPack.LogoURL);
          item.Name = installPack.PluginName;
          item.Description = installPack.Description;
          item.Date = installPack.Date.ToShortDateString();
          item.CPU = installPack.CpuArchitecture;
          item.Size = installPack.FileSize.ToString();
          item.DocumentURL = installPack.DocumentURL.ToString();
          item.DocumentURL2 = installPack.DocumentURL2.ToString();
          item.PluginLocalizInstallPack = installPack;
          item.PluginType = LocalString.Get("InstalledPlugins");
          item.PluginStatus = SettingsStorage.PluginStatus.Installed;
          this.AllPluginDisplayList.Add(item);
        }
      }
      catch (SecurityException ex) // Exception may occur if topsecret network and proxy settings
      {
        System.Console.WriteLine(ex.Message);
      }
    }

    /// <summary>
    /// Returns the location named by sourceServer, or else the first known location. It returns
    /// null when none exist.
    /// </summary>
    private Location GetLocation(string sourceServer)
    {
      var location = this.locationReader.GetLocation(sourceServer);
      if (location == null)
      {
        List<string> sourceServers = this.locationReader.GetLocations();
        if (sourceServers.Count > 0)
        {
          location = this.locationReader.GetLocation(sourceServers[0]);
        }
      }
      return location;
    }
  }
}
