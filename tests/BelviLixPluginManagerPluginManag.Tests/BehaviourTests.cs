/*
 * Checks that Behaviour.AutoStart returns true once each time the machine-wide CurrentVersion
 * under the r2058 key moves away from the version recorded for the user. Each time, it records the
 * new version under the same path in the current user's hive.
 */
using System;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using BelviLix.PluginManager.PluginManagerWPF.Utils;
using Microsoft.Win32;
using Xunit;

namespace BelviLixPluginManagerPluginManag.Tests
{
  public class BehaviourTests : IDisposable
  {
    private const string Key = @"SOFTWARE\Welvidor Oy\Plugin Manager\mcrev\r2058";

    public void Dispose()
    {
      Registry.LocalMachine.DeleteSubKeyTree(Key, false);
      Registry.CurrentUser.DeleteSubKeyTree(Key, false);
    }

    private static void Install(string version)
    {
      using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Key))
        key.SetValue("CurrentVersion", version);
    }

    [Fact]
    public void AutoStartFiresOncePerProductVersionChange()
    {
      Dispose();
      // With no installed version, AutoStart returns false.
      Assert.False(Behaviour.AutoStart(SettingsStorage.Platform.Revit, "r2058"));

      Install("2.1");
      Assert.True(Behaviour.AutoStart(SettingsStorage.Platform.Revit, "r2058"));
      // The second call sees 2.1 already recorded, so it does not fire again.
      Assert.False(Behaviour.AutoStart(SettingsStorage.Platform.Revit, "r2058"));
      Assert.Equal("2.1", Registry.CurrentUser.OpenSubKey(Key).GetValue("CurrentVersion"));

      // Versions within 0.05 of the recorded one count as the same.
      Install("2.14");
      // 2.14 is 0.04 from the recorded 2.1 and does not fire, while 2.2 is 0.1 away and does.
      Assert.False(Behaviour.AutoStart(SettingsStorage.Platform.Revit, "r2058"));
      Install("2.2");
      Assert.True(Behaviour.AutoStart(SettingsStorage.Platform.Revit, "r2058"));
    }
  }
}
