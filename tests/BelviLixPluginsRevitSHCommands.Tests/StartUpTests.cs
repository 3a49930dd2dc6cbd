using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Revit.SH.Commands;
using BrabeRex;
using Microsoft.Win32;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    public class StartUpTests
    {
        private static UIControlledApplication Revit2020()
        {
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            typeof(Application).GetProperty("VersionNumber").SetValue(application, "2020");
            return (UIControlledApplication)Activator.CreateInstance(typeof(UIControlledApplication), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { new UIApplication(application) }, null);
        }

        [Fact]
        public void TheSupportHangerTabIsBuiltOnlyWhenTheUserPreferencesAllowIt()
        {
            // Mono keeps the registry in files; the keys are the ones the installer writes.
            string root = Path.Combine(Path.GetTempPath(), "SHPanelTest" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "machine"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            string refPath = Path.GetFileName(root), data = Path.Combine(root, "Data") + "/";
            using (RegistryKey sh = Registry.LocalMachine.CreateSubKey(@"Software\Welvidor Oy\SHREV\R2020"))
            {
                sh.SetValue("MCLanguageRefRegPath", refPath);
                sh.SetValue("ContentsFolder", data + "Products/");
                sh.SetValue("TemplatesFolder", data + "Templates/");
                sh.SetValue("ConfigurationsFolder", data + "Configurations/");
                sh.SetValue("Rfa3dFolder", data + "Rfa3d/");
            }
            using (RegistryKey machine = Registry.LocalMachine.CreateSubKey(@"Software\Welvidor Oy\BelviLix-RS\" + refPath))
                machine.SetValue("LocalDataFolder", Path.Combine(root, "Local"));
            string userKey = @"Software\Welvidor Oy\BelviLix-RS\" + refPath;
            try
            {
                using (RegistryKey user = Registry.CurrentUser.CreateSubKey(userKey))
                {
                    user.SetValue("InterfaceLng", "1033");
                    user.SetValue("userPreferences", 31);
                }
                var refused = Revit2020();
                Assert.Equal(Result.Failed, new SHPanel().OnStartup(refused));

                using (RegistryKey user = Registry.CurrentUser.CreateSubKey(userKey))
                    user.SetValue("userPreferences", 33);
                var started = Revit2020();
                try
                {
                    new SHPanel().OnStartup(started);
                }
                catch (TypeLoadException)
                {
                    // The buttons' pictures are WPF images, which Mono can't load: the start stops
                    // there, after the tab and its first panel are made.
                }
                string tab = SHCommonSettings.SHResourceManager.GetString("SHRibbonTabName");
                Assert.Empty(refused.GetRibbonPanels(tab));
                Assert.NotEmpty(started.GetRibbonPanels(tab));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(userKey, false);
            }
        }
    }
}
