/*
 * Runs the Revit plug-in loader against a started Revit session, per-user language keys in the
 * registry, and .addin manifests in the shared add-in folder for one host version. The loader
 * should record the platform and version, take the interface language from the stored keys, and
 * load on request only the newest manifests that are neither the manager's own nor already loaded.
 * Dispose restores the UI culture and deletes the keys and the folder, and each test calls it
 * first to clear leftovers.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Autodesk.Revit.UI;
using BelviLix.PluginManager.PluginManagerLoaderMcRevit;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using BelviLix.PluginManager.PluginManagerWPF.Properties;
using Microsoft.Win32;
using Xunit;

namespace BelviLixPluginManagerLoaderMcRevit.Tests
{
  public class RevitPluginLoaderTests : IDisposable
  {
    private const string Version = "2059";
    private const string LanguageRoot = @"SOFTWARE\Welvidor Oy\BelviLix-RS";
    private static readonly string AddinFolder = Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", "Revit", "Addins", Version);

    /// <summary>
    /// Holds the UI culture captured when the test class is built. Dispose puts it back because the
    /// loader changes it.
    /// </summary>
    private readonly CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

    public void Dispose()
    {
      Thread.CurrentThread.CurrentUICulture = uiCulture;
      foreach (string key in new[] { "2062_r2059", "2061_r2059", "2060_r2059", "2059_r2059" })
        Registry.CurrentUser.DeleteSubKeyTree(LanguageRoot + "\\" + key, false);
      if (Directory.Exists(AddinFolder)) Directory.Delete(AddinFolder, true);
    }

    [Fact]
    public void SetsTheRevitPlatformAndTheNewestStoredInterfaceLanguage()
    {
      Dispose();
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LanguageRoot + @"\2060_r2059"))
        key.SetValue("InterfaceLng", 1513);
      // Two version keys hold different language values, so the asserted culture shows which of
      // them the loader took.
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LanguageRoot + @"\2059_r2059"))
        key.SetValue("InterfaceLng", 1515);

      new RevitPluginLoader(RevitSession.Start(Version));

      Assert.Equal(SettingsStorage.Platform.MCREV, SettingsPluginMgr.Platform);
      Assert.Equal(Version, SettingsPluginMgr.PlatformVersion);
      Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.Name);
    }

    [Fact]
    public void LoadsTheNewestManifestsThatAreNotLoadedYet()
    {
      Dispose();
      Directory.CreateDirectory(AddinFolder);
      string assembly = typeof(CountingApplication).Assembly.Location;
      // Manifests are ranked by last write time: three share the newest time and one is a day
      // older.
      DateTime newest = DateTime.Now.AddMinutes(-1), older = newest.AddDays(-1);
      Manifest("Fresh.addin", assembly, newest);
      Manifest("InProcess.addin", Path.GetFileName(assembly), newest); // its module is loaded already
      Manifest("BelviLixPluginManager.addin", assembly, newest);        // the manager's own
      Manifest("Older.addin", assembly, older);
      var loader = new RevitPluginLoader(RevitSession.Start(Version));
      // Started is static, so it is reset after the loader is built to count only the starts
      // caused by LoadPlugin.
      CountingApplication.Started = 0;

      // The Install status returns true without starting any add-in. InstalledAndLoad starts one:
      // Fresh is the only newest manifest that is neither already loaded nor the manager's own.
      Assert.True(loader.LoadPlugin("any", SettingsStorage.PluginStatus.Install));
      Assert.Equal(0, CountingApplication.Started);
      Assert.True(loader.LoadPlugin("any", SettingsStorage.PluginStatus.InstalledAndLoad));
      Assert.Equal(1, CountingApplication.Started);

      Directory.Delete(AddinFolder, true);
      // With the folder gone there is nothing to load, and LoadPlugin reports false.
      Assert.False(loader.LoadPlugin("any", SettingsStorage.PluginStatus.InstalledAndLoad));
    }

    /// <summary>
    /// Writes an application manifest naming CountingApplication in the given assembly path, then
    /// backdates its write time so the loader can order the manifests.
    /// </summary>
    private static void Manifest(string name, string assembly, DateTime written)
    {
      string file = Path.Combine(AddinFolder, name);
      File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<RevitAddIns>\n  <AddIn Type=\"Application\">\n    <Name>Counting</Name>\n" +
        "    <Assembly>" + assembly + "</Assembly>\n    <FullClassName>" + typeof(CountingApplication).FullName + "</FullClassName>\n  </AddIn>\n</RevitAddIns>\n");
      File.SetLastWriteTime(file, written);
    }
  }

  /// <summary>The add-in that the manifests name; counts its starts.</summary>
  public class CountingApplication : IExternalApplication
  {
    /// <summary>
    /// Counts OnStartup calls across every instance the loader creates.
    /// </summary>
    public static int Started;

    public Result OnStartup(UIControlledApplication application)
    {
      Started++;
      return Result.Succeeded;
    }

    public Result OnShutdown(UIControlledApplication application) => Result.Succeeded;
  }
}
