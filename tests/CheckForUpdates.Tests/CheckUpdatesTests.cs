/*
 * Runs the update check against a local update server and an installation faked in the registry.
 * The constructor writes the product's version and symbol folder under HKLM, makes sure both
 * uninstall keys exist, and sets the user's source server to "Local". Dispose removes all of these
 * again. The main test serves one symbol list and one localization list, finds the location by the
 * user's source server, and then compares the served symbols with the empty folder. It also
 * filters the language packs by the installed version. A second test checks that VMBase validation
 * through IDataErrorInfo reads a property's current value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CheckForUpdates.Models;
using CheckForUpdatesLib;
using CheckForUpdatesLib.Tests;
using Microsoft.Win32;
using Xunit;

namespace CheckForUpdates.Tests
{
    /// <summary>
    /// UpdateItemsVM.CheckUpdates fills its rows through the Models (SymbolUpdates,
    /// LocalizationUpdates), which need a running WPF application for the logos and start-up
    /// switches. This follows the same steps below the view: the user's settings, the installed
    /// product's registry entries and the served lists, through the 007 classes the Models call.
    /// </summary>
    public class CheckUpdatesTests : IDisposable
    {
        private const string ProductKey = @"SOFTWARE\Welvidor Oy\BelviLix-RS\2025_r2025";
        /// <summary>
        /// A new folder name for each test instance, so runs never share symbol files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "symbols-" + Guid.NewGuid().ToString("N"));

        public CheckUpdatesTests()
        {
            Directory.CreateDirectory(folder);
            // Writing under HKLM needs write rights to the machine hive, so these tests must run
            // with them.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                key.SetValue("CurrentVersion", "25.1");
                key.SetValue("SymbolFolder", folder);
            }
            // Covers the 64-bit and the 32-bit uninstall keys. Close releases the handles that
            // CreateSubKey returns.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall").Close();
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall").Close();
            // GetLocation picks the served location by this value, and PutLocation names its only
            // location "Local".
            new SettingsStorage().SourceServer = "Local";
        }

        public void Dispose()
        {
            // With false, a missing key raises no exception.
            Registry.LocalMachine.DeleteSubKeyTree(ProductKey, false);
            // Only the SourceServer value is removed, and the rest of the user's settings key
            // stays in place.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsStorage.SubKeyRoot, true))
                key.DeleteValue("SourceServer", false);
            Directory.Delete(folder, true);
            // updateinfo.xml is named next to the folder, not inside it, so deleting the directory
            // does not remove it.
            File.Delete(folder + @"\updateinfo.xml");
        }

        [Fact]
        public void CheckUpdatesFindsTheServedSymbolsAndLocalizations()
        {
            using (var server = new UpdateServer())
            {
                // The symbol folder is empty, so this one served symbol is expected to come out as
                // the only new file.
                server.Put("2dsymbols.xml", "<ProductArray><products>" +
                    "<FileUpdate><Name>ducts.mcs</Name><Date>2026-02-01T00:00:00</Date><URL>" + server.Url + "ducts.mcs</URL>" +
                    "<Disciplines><string>Ventilation</string></Disciplines><Replaces /></FileUpdate>" +
                    "</products></ProductArray>");
                // The German pack needs at least 25.0 and the French pack 26.0. Against the
                // registry's 25.1, only German should be available.
                server.Put("localizations.xml", "<InstallPackArray><products>" +
                    "<InstallPack><Id>{BBBBBBBB-0000-0000-0000-000000000001}</Id><PluginName>German</PluginName>" +
                    "<URL>" + server.Url + "de.msi</URL><Disciplines /><Replaces />" +
                    "<Programs><ProgramVersion><ProgramName>mcrev</ProgramName><ProgramMinVersion>25.0</ProgramMinVersion></ProgramVersion></Programs></InstallPack>" +
                    "<InstallPack><Id>{BBBBBBBB-0000-0000-0000-000000000002}</Id><PluginName>French</PluginName>" +
                    "<URL>" + server.Url + "fr.msi</URL><Disciplines /><Replaces />" +
                    "<Programs><ProgramVersion><ProgramName>mcrev</ProgramName><ProgramMinVersion>26.0</ProgramMinVersion></ProgramVersion></Programs></InstallPack>" +
                    "</products></InstallPackArray>");
                // The lists are published at Url + name + ".xml", which matches the names given to
                // Put above.
                server.PutLocation("mcrev", "2dsymbols", "localizations");

                var settings = new SettingsStorage();
                Assert.True(McRev.IsInstalled("2025", "2025"));
                var locations = new LocationReader { Program = "mcrev" };
                locations.ReadLocations();
                Location location = locations.GetLocation(settings.SourceServer);

                var symbols = new UpdateCompare
                {
                    PathInUserComputer = McRev.Find2DSymbolsPath("2025", "2025"),
                    Location = location,
                    SelectedProgram = locations.Program,
                    Content = "symbols",
                    SelectedProgramVersion = McRev.GetVersion("2025", "2025"),
                    Disciplines = settings.UsedDisciplines()
                };
                symbols.CompareUpdates();
                symbols.UpdateInfo();

                var localizations = new InstallPackCompare
                {
                    Location = location,
                    SelectedProgram = locations.Program,
                    SelectedProgramVersion = McRev.GetVersion("2025", "2025"),
                    Disciplines = settings.UsedDisciplines()
                };
                localizations.CheckLocalizations();

                FileUpdate symbol = Assert.Single(symbols.FileNewOnes.Values);
                Assert.Equal("ducts.mcs", symbol.Name);
                // A fixed format keeps the date check independent of culture and time of day.
                Assert.Equal("2026.02.01", symbol.Date.ToString("yyyy.MM.dd"));
                Assert.Equal(new[] { "German" }, localizations.AvailableLocalizations.Select(l => l.PluginName));
            }
        }

        [Fact]
        public void APropertyBackedByItsOwnFieldIsValidatedAtItsCurrentValue()
        {
            // Count 0 is outside Range 1 to 10, so the indexer returns a message. At 5, it returns
            // an empty string.
            var vm = new CountVM { Count = 0 };
            var errors = (System.ComponentModel.IDataErrorInfo)vm;
            Assert.NotEqual(string.Empty, errors[nameof(CountVM.Count)]);

            vm.Count = 5;
            Assert.Equal(string.Empty, errors[nameof(CountVM.Count)]);
        }

        /// <summary>
        /// A small VMBase subclass whose property reads a private field.
        /// </summary>
        private class CountVM : CheckForUpdates.ViewModels.VMBase
        {
            private int count;

            [System.ComponentModel.DataAnnotations.Range(1, 10)]
            public int Count
            {
                get { return count; }
                set { count = value; NotifyPropertyChanged(nameof(Count)); }
            }
        }
    }
}
