/*
 * Builds, in a throwaway registry and folder tree, the machine and user keys that start-up reads.
 * It then checks that InitilizeSettings refuses start-up with one userPreferences value and, with
 * another, fills the shared settings: language, material, data and local folders, cloud flag,
 * version and resources. The finally block removes the user key, the temp folder that start-up
 * made and the test's root.
 */
using System;
using System.IO;
using AlveVia;
using BrabeRex;
using Microsoft.Win32;
using Xunit;

namespace AlveVia.Tests
{
    public class SHInitilizeTests
    {
        [Fact]
        public void StartUpIsRefusedWhileTheGateIsClosedAndLoadsTheSettingsOnceItIsOpen()
        {
            // Mono keeps the registry in files. The machine store and the app-data folder follow
            // these variables; the user key gets a name of its own and is removed afterwards.
            string root = Path.Combine(Path.GetTempPath(), "AlveViaTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "machine"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            // The random folder name serves both as the language reference path and as the name of
            // the user key, so each run reads and removes a key of its own.
            string refPath = Path.GetFileName(root);
            string userKeyPath = @"Software\Welvidor Oy\BelviLix-RS\" + refPath;
            string data = Path.Combine(root, "Data") + "/";
            // This decides the clean-up: if the vendor key already existed, only the test's own
            // subkey is removed; otherwise the whole vendor key goes.
            bool hadUserKey = Registry.CurrentUser.OpenSubKey(@"Software\Welvidor Oy") != null;
            try
            {
                // Settings for the R2020 host: the folders all lie under the test's Data folder,
                // which is why the paths are checked against it below.
                using (RegistryKey sh = Registry.LocalMachine.CreateSubKey(@"Software\Welvidor Oy\SHREV\R2020"))
                {
                    sh.SetValue("MCLanguageRefRegPath", refPath);
                    sh.SetValue("ContentsFolder", data + "Products/");
                    sh.SetValue("TemplatesFolder", data + "Templates/");
                    sh.SetValue("ConfigurationsFolder", data + "Configurations/");
                    sh.SetValue("Rfa3dFolder", data + "Rfa3d/");
                    sh.SetValue("CurrentVersion", "6.1");
                }
                using (RegistryKey shrev = Registry.LocalMachine.CreateSubKey(@"Software\Welvidor Oy\SHREV"))
                    shrev.SetValue("SupportCloudCalculate", 1);
                // The local data folder is read from the machine store under the same per-run path
                // as the user key.
                using (RegistryKey machine = Registry.LocalMachine.CreateSubKey(userKeyPath))
                    machine.SetValue("LocalDataFolder", Path.Combine(root, "Local"));
                using (RegistryKey user = Registry.CurrentUser.CreateSubKey(userKeyPath))
                {
                    user.SetValue("InterfaceLng", "1539");
                    user.SetValue("userPreferences", 31);
                }

                // With userPreferences 31, start-up is refused, yet the Revit version has already
                // been set from the "2020" argument.
                Assert.False(SHInteractionManager.InitilizeSettings(PlatformType.Revit, "2020", IntPtr.Zero));
                Assert.Equal(RevitVersion.R2020, SHInteractionManager.GetInstance().RevitVer);

                // Only the preference value changes between the two calls, so 33 alone is what
                // lets the second start-up through.
                using (RegistryKey user = Registry.CurrentUser.CreateSubKey(userKeyPath))
                    user.SetValue("userPreferences", 33);
                Assert.True(SHInteractionManager.InitilizeSettings(PlatformType.Revit, "2020", IntPtr.Zero));

                Assert.Equal(Language.LNGGERMANY, SHCommonSettings.CurrentLanguage);
                Assert.Equal("de", SHCommonSettings.CurrentLngId);
                Assert.Equal("S235JR", SHCommonSettings.CurrentCheckMaterial);
                Assert.Equal(data + "Products/", SHCommonSettings.SHDataProductPath);
                Assert.StartsWith(Path.Combine(root, "Data"), SHCommonSettings.SHQmd3dPath);
                // The local data path is expected with a trailing backslash, even though
                // Path.Combine on Mono joins with a slash.
                Assert.Equal(Path.Combine(root, "Local") + "\\", SHCommonSettings.BelviLixDataPath);
                Assert.Equal(1, SHCommonSettings.CloudCalculateFlag);
                Assert.Equal("6.1", SHTelemetrySettings.sVersion);
                Assert.Equal("Warning", SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(hadUserKey ? userKeyPath : @"Software\Welvidor Oy", false);
                // Start-up creates its own temp folder, which lies outside the root and would
                // otherwise be left behind.
                if (SHCommonSettings.SHTempPath != null && Directory.Exists(SHCommonSettings.SHTempPath))
                    Directory.Delete(SHCommonSettings.SHTempPath, true);
                Directory.Delete(root, true);
            }
        }
    }
}
