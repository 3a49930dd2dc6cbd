/*
 * Feeds InstallPackCompare a plug-in list served by a local update server and checks how it splits
 * entries into new, updated and installed ones. The constructor registers one product GUID with a
 * version in the machine's uninstall keys, standing for an installed plug-in, and Dispose removes
 * it. Check publishes the list, reads the program's locations, and runs the comparison for
 * platform version 2024 and the Ventilation discipline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CheckForUpdatesLib;
using CheckForUpdatesLib.Tests;
using Microsoft.Win32;
using Xunit;

namespace BelviLixPluginManagerPluginManag.Tests
{
  /// <summary>
  /// The plug-in list check that PluginUpdates.CheckPluginUpdates runs, set up as it sets it up.
  /// The rows themselves hold WPF bitmaps, which Mono cannot load.
  /// </summary>
  public class PluginListTests : IDisposable
  {
    private const string InstalledGuid = "{58585858-2222-3333-4444-555555555555}";
    private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

    public PluginListTests()
    {
      using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKey + InstalledGuid))
        key.SetValue("DisplayVersion", "1.0.0");
      // The 32-bit uninstall key is created empty so that it exists to be read.
      Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall").Close();
    }

    public void Dispose()
    {
      Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + InstalledGuid, false);
    }

    private static string Plugin(string number, string name, string replaces, string discipline, string min, string max, bool maintenance = false)
    {
      // A null number gives the installed GUID. Otherwise the number fills the last digit, so "1"
      // gives an id ending in 51.
      string id = number == null ? InstalledGuid : "{AAAAAAAA-0000-0000-0000-00000000005" + number + "}";
      // Each entry lists one discipline, at most one replaced product GUID, and a single mcrev
      // version range. The test's entries leave a bound empty where that side is open.
      return "<InstallPack><Id>" + id + "</Id><PluginName>" + name + "</PluginName><Date>2026-03-01T00:00:00</Date>" +
             "<FileName>" + name + ".zip</FileName><URL>http://127.0.0.1/" + name + ".zip?x=1</URL><CpuArchitecture>All</CpuArchitecture>" +
             "<Disciplines><string>" + discipline + "</string></Disciplines>" +
             "<Replaces>" + (replaces == null ? "" : "<string>" + replaces + "</string>") + "</Replaces>" +
             "<Programs><ProgramVersion><ProgramName>mcrev</ProgramName><ProgramMinVersion>" + min + "</ProgramMinVersion>" +
             "<ProgramMaxVersion>" + max + "</ProgramMaxVersion></ProgramVersion></Programs>" +
             "<MaintenanceRequired>" + (maintenance ? "true" : "false") + "</MaintenanceRequired></InstallPack>";
    }

    private static InstallPackCompare Check(UpdateServer server, string programVersion, bool onlyUpdates, params string[] plugins)
    {
      // The list and the location are put on the server before the locations are read and the
      // comparison runs.
      server.Put("plugins.xml", "<InstallPackArray><products>" + string.Concat(plugins) + "</products></InstallPackArray>");
      server.PutLocation("mcrev", "plugins");
      var locations = new LocationReader { Program = "mcrev" };
      locations.ReadLocations();
      var compare = new InstallPackCompare
      {
        Location = locations.GetLocation("Local"),
        SelectedProgram = "mcrev",
        SelectedProgramVersion = programVersion,
        SelectedPlatformVersion = "2024",
        Disciplines = new List<string> { "Ventilation" }
      };
      compare.CheckPlugins(onlyUpdates);
      return compare;
    }

    [Fact]
    public void PluginsForTheHostAreSortedIntoNewUpdatedAndInstalled()
    {
      using (var server = new UpdateServer())
      {
        // The Revit host knows no product version: the plug-ins' host years decide.
        InstallPackCompare compare = Check(server, null, false,
          Plugin(null, "Installed", null, "Ventilation", "2023", ""),
          Plugin("1", "Update", InstalledGuid, "Ventilation", "2022", "2025"),
          Plugin("2", "New", null, "Ventilation", "", ""),
          Plugin("3", "OtherDiscipline", null, "Electrical", "", ""),
          Plugin("4", "OlderHost", null, "Ventilation", "2020", "2023"),
          Plugin("5", "NeedsMaintenance", null, "Ventilation", "", "", true));

        // For 2024, OtherDiscipline is not Ventilation, OlderHost ends at 2023, and
        // NeedsMaintenance is flagged, so only New is available.
        Assert.Equal(new[] { "New" }, compare.AvailablePlugins.Select(p => p.PluginName));
        Assert.Equal(new[] { "Update" }, compare.UpdatedPlugins.Select(p => p.PluginName));
        // Update replaces the installed GUID, and its range 2022–2025 covers 2024, so it is an
        // update that keeps the GUID it replaces.
        Assert.Equal(InstalledGuid, compare.UpdatedPlugins[0].PreviousInstallGuid);
        // Installed carries the registered GUID itself and starts at 2023, so it is listed as
        // installed.
        Assert.Equal(new[] { "Installed" }, compare.InstalledPlugins.Select(p => p.PluginName));
      }
    }

    [Fact]
    public void OnlyUpdatesWithAProductVersionMatchTheProductRange()
    {
      using (var server = new UpdateServer())
      {
        InstallPackCompare compare = Check(server, "24.2", true,
          Plugin(null, "Installed", null, "Ventilation", "24.0", ""),
          Plugin("1", "Update", InstalledGuid, "Ventilation", "24.0", ""),
          Plugin("2", "UpdateForNextProduct", InstalledGuid, "Ventilation", "25.0", ""),
          Plugin("3", "New", null, "Ventilation", "24.0", ""));

        // With product version 24.2 and only updates asked for, Update (from 24.0) qualifies,
        // UpdateForNextProduct (from 25.0) does not, and new or installed entries are not listed.
        Assert.Equal(new[] { "Update" }, compare.UpdatedPlugins.Select(p => p.PluginName));
        Assert.Empty(compare.AvailablePlugins);
        Assert.Empty(compare.InstalledPlugins);
      }
    }
  }
}
