/*
 * Checks SettingsStorage's discipline switches and source server against the registry. The
 * switches are written per user under the platform's Diciplines key, and SourceServer is read from
 * the current user before the machine.
 */
using System;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using BelviLix.PluginManager.PluginManagerWPF.Properties;
using Microsoft.Win32;
using Xunit;

namespace BelviLixPluginManagerPluginManag.Tests
{
  public class SettingsTests : IDisposable
  {
    public void Dispose()
    {
      // Dispose clears the user's discipline choices and the SourceServer value in both hives, and
      // the test also calls it first.
      Registry.CurrentUser.DeleteSubKeyTree(SettingsStorage.SubKeyRoot + @"\mcrev\Diciplines", false);
      foreach (RegistryKey hive in new[] { Registry.CurrentUser, Registry.LocalMachine })
        using (RegistryKey key = hive.CreateSubKey(SettingsStorage.SubKeyRoot))
          key.DeleteValue("SourceServer", false);
    }

    [Fact]
    public void DisciplinesAndSourceServerAreKeptPerUserOverTheMachine()
    {
      Dispose();
      // The platform picks the mcrev subkey that the switches are written under.
      SettingsPluginMgr.Platform = SettingsStorage.Platform.MCREV;
      var storage = new SettingsStorage();
      storage.Electrical = false;
      storage.Room = false;
      using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SettingsStorage.SubKeyRoot))
        key.SetValue("SourceServer", "Machine");

      Assert.Equal(new[] { "Ventilation", "HeatingAndPiping", "Sprinklers", "Sewerage", "TeleData", "BuildingAutomation", "SystemDesigner", "CircuitDesigner" },
        storage.UsedDisciplines());
      // Switching a discipline off writes the string "False" for it and leaves it out of
      // UsedDisciplines.
      Assert.Equal("False", Registry.CurrentUser.OpenSubKey(SettingsStorage.SubKeyRoot + @"\mcrev\Diciplines").GetValue("Electrical"));
      // With no user value, the machine's SourceServer is returned. Setting it writes the user's
      // value, which a new instance reads back.
      Assert.Equal("Machine", storage.SourceServer);
      storage.SourceServer = "User";
      Assert.Equal("User", new SettingsStorage().SourceServer);
    }
  }
}
