/*
 * Detects whether the plugin manager has been upgraded since the current user last saw it. The
 * version installed machine-wide is read from HKLM and compared with the one stored under HKCU,
 * and when they differ the HKCU value is overwritten. Both the key path and the version depend on
 * the platform, and MCREV adds a per-platformVersion subkey.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using BelviLix.PluginManager.PluginManagerWPF.Properties;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
  public static class Behaviour
  {
    private const string PluginManagerForAutoCADRegistryPath = @"SOFTWARE\Welvidor Oy\Plugin Manager\mcaca";
    private const string PluginManagerForRevitRegistryPath = @"SOFTWARE\Welvidor Oy\Plugin Manager\mcrev";
    /// <summary>
    /// Returns true once per version change. Any exception, such as denied registry access, gives
    /// false.
    /// </summary>
    public static bool AutoStart(SettingsStorage.Platform platform, string platformVersion = "")
    {
      try
      {
        var version = GetVersion(platform, platformVersion);
        if (string.IsNullOrEmpty(version))
        {
          return false;
        }

        return AutoStart(platform, version, platformVersion);
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Returns an empty string for an unknown platform and null when the key or a string value is
    /// missing. AutoStart treats both results as "don't start".
    /// </summary>
    private static string GetVersion(SettingsStorage.Platform platform, string platformVersion)
    {
      var registryPath = string.Empty;
      switch (platform)
      {
        case SettingsStorage.Platform.MCACA:
          registryPath = PluginManagerForAutoCADRegistryPath;
          break;

        case SettingsStorage.Platform.MCREV:
          registryPath = PluginManagerForRevitRegistryPath + @"\" + platformVersion;
          break;

        default:
          return string.Empty;
      }

      var key = Registry.LocalMachine.OpenSubKey(registryPath);
      // A value stored as a non-string type, such as a DWORD, becomes null here through the "as"
      // cast.
      return key != null ? key.GetValue("CurrentVersion") as string : null;
    }

    private static bool AutoStart(SettingsStorage.Platform platform, string version, string platformVersion)
    {
      if (string.IsNullOrEmpty(version))
      {
        return false;
      }

      double newVersion = 0;
      // Parsing uses the invariant culture, so "2.1" always parses as 2.1 whatever the user's
      // decimal separator is.
      if (!double.TryParse(version, NumberStyles.Float, CultureInfo.InvariantCulture, out newVersion))
      {
        return false;
      }

      var registryPath = string.Empty;
      switch (platform)
      {
        case SettingsStorage.Platform.MCACA:
          registryPath = PluginManagerForAutoCADRegistryPath;
          break;

        case SettingsStorage.Platform.MCREV:
          registryPath = PluginManagerForRevitRegistryPath + @"\" + platformVersion;
          break;

        default:
          return false;
      }

      object val = null;
      var versionPath = Registry.CurrentUser.OpenSubKey(registryPath);
      if (versionPath != null)
      {
        val = versionPath.GetValue("CurrentVersion") as string;
      }

      // A missing or unparsable user value counts as 0, so any installed version above 0.05
      // triggers a start.
      double oldVersion = 0;
      if (val is string)
      {
        double.TryParse((string)val, NumberStyles.Float, CultureInfo.InvariantCulture, out oldVersion);
      }
      // The difference is measured with a 0.05 tolerance: 2.1 against 2.0 differs by 0.1 and
      // writes, while 2.10 against 2.1 parses equal and does not.
      if (Math.Abs(newVersion - oldVersion) > 0.05)
      {
        if (versionPath == null && !string.IsNullOrWhiteSpace(registryPath))
        {
          versionPath = Registry.CurrentUser.CreateSubKey(registryPath);
        }
        // The original version string is stored, not the parsed double, so the next comparison
        // reads the same text back.
        Registry.SetValue(@"HKEY_CURRENT_USER\" + registryPath, "CurrentVersion", version);
        return true;
      }

      return false;
    }
  }
}
