/*
 * Tests the update checker end to end against a local UpdateServer: data-file comparison and
 * download, installer filtering against a faked installed product, installer download with
 * progress, size-mismatch errors, and an unreachable location list. Most tests follow one path:
 * publish files and a product list on the server, register it with PutLocation, let
 * LocationReader.ReadLocations load the list, then hand GetLocation("Local") to UpdateCompare or
 * InstallPackCompare. Each test gets its own temp folder. Dispose removes that folder and the fake
 * uninstall entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace CheckForUpdatesLib.Tests
{
    /// <summary>
    /// The location list setting and the installed products are machine-wide registry values, so
    /// these tests run one at a time.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// Registered as an installed product in one test and listed in every install pack's
        /// Replaces, so each pack counts as a candidate update for it.
        /// </summary>
        private const string InstalledGuid = "{11111111-2222-3333-4444-555555555555}";
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// A new folder per test instance, so files from one test never reach another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString("N"));

        public UpdateTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
            foreach (string name in new[] { "a.qpd", "updateinfo.xml" })
                File.Delete(folder + @"\" + name);
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + InstalledGuid, false);
        }

        /// <summary>
        /// Builds one product entry for the server's data-file list. Size is always 5, so a served
        /// file of 5 characters passes the size check and "longer" (6) does not. The program
        /// minimum of 24.1 stays below the 24.2 the tests select. A null replaces gives an empty
        /// Replaces element.
        /// </summary>
        private static string FileUpdate(string name, string date, string url, string discipline, string replaces)
        {
            return "<FileUpdate><Name>" + name + "</Name><Date>" + date + "</Date><Size>5</Size><URL>" + url + "</URL>" +
                   "<Disciplines><string>" + discipline + "</string></Disciplines>" +
                   "<Replaces>" + (replaces == null ? "" : "<string>" + replaces + "</string>") + "</Replaces>" +
                   "<Programs><ProgramVersion><ProgramName>mcrev</ProgramName><ProgramMinVersion>24.1</ProgramMinVersion></ProgramVersion></Programs></FileUpdate>";
        }

        /// <summary>
        /// Builds one installer entry that always replaces InstalledGuid. The version is added to
        /// the URL query so that every pack's URL differs.
        /// </summary>
        private static string InstallPack(string id, string version, string minVersion, string discipline, bool maintenance)
        {
            return "<InstallPack><Id>" + id + "</Id><DisplayVersion>" + version + "</DisplayVersion><FileName>setup.msi</FileName>" +
                   "<URL>http://127.0.0.1/setup.msi?v=" + version + "</URL><CpuArchitecture>All</CpuArchitecture>" +
                   "<Disciplines><string>" + discipline + "</string></Disciplines><Replaces><string>" + InstalledGuid + "</string></Replaces>" +
                   "<Programs><ProgramVersion><ProgramName>mcrev</ProgramName><ProgramMinVersion>" + minVersion + "</ProgramMinVersion></ProgramVersion></Programs>" +
                   "<MaintenanceRequired>" + (maintenance ? "true" : "false") + "</MaintenanceRequired></InstallPack>";
        }

        [Fact]
        public void DataFileUpdatesAreFoundAndDownloaded()
        {
            // Local state: a.qpd is installed, and old.qpd exists only so that b.qpd, which names
            // it in Replaces, counts as a replacement.
            File.WriteAllText(Path.Combine(folder, "a.qpd"), "old a");
            File.WriteAllText(Path.Combine(folder, "old.qpd"), "old b");
            // Records a.qpd as dated 2025-01-01, older than the server's 2026-03-01, so a.qpd is
            // offered as an update.
            File.WriteAllText(folder + @"\updateinfo.xml",
                "<UpdateInfo><Item><Name>a.qpd</Name><Date>2025-01-01</Date><UpdateMode>Ask</UpdateMode></Item></UpdateInfo>");
            using (var server = new UpdateServer())
            {
                // Put returns the served file's URL, so a.qpd is the only entry that can actually
                // be downloaded; b, c, d and e only need to appear in the list.
                string newA = server.Put("a.qpd", "new a");
                server.Put("databases.xml", "<ProductArray><products>" +
                    FileUpdate("a.qpd", "2026-03-01T00:00:00", newA, "Ventilation", null) +
                    FileUpdate("b.qpd", "2026-03-01T00:00:00", server.Url + "b.qpd", "Ventilation", "old.qpd") +
                    FileUpdate("c.qpd", "2026-03-01T00:00:00", server.Url + "c.qpd", "Ventilation", null) +
                    FileUpdate("d.qpd", "2026-03-01T00:00:00", server.Url + "d.qpd", "Electrical", null) +
                    FileUpdate("e.mcs", "2026-03-01T00:00:00", server.Url + "e.mcs", "Ventilation", null) +
                    "</products></ProductArray>");
                server.PutLocation("mcrev", "databases");
                var locations = new LocationReader { Program = "mcrev" };
                locations.ReadLocations();
                var compare = new UpdateCompare
                {
                    Content = "product",
                    SelectedProgram = "mcrev",
                    SelectedProgramVersion = "24.2",
                    PathInUserComputer = folder,
                    Location = locations.GetLocation("Local"),
                    Disciplines = new List<string> { "Ventilation" }
                };

                compare.CompareUpdates();

                Assert.Equal(new[] { "a.qpd" }, compare.FileUpdates.Keys);
                Assert.Equal(new[] { "b.qpd" }, compare.FileReplacements.Keys);
                Assert.Equal(new[] { "c.qpd" }, compare.FileNewOnes.Keys);

                // DownloadUpdate must succeed before UpdateInfo runs, since UpdateInfo writes the
                // new date into updateinfo.xml, which is checked below.
                Assert.True(compare.DownloadUpdate(compare.FileUpdates["a.qpd"]), compare.LastError);
                compare.UpdateInfo();

                Assert.Equal("new a", File.ReadAllText(folder + @"\a.qpd"));
                string updateInfo = File.ReadAllText(folder + @"\updateinfo.xml");
                Assert.Contains("<Name>a.qpd</Name>", updateInfo);
                // Only the date part of 2026-03-01T00:00:00 is stored.
                Assert.Contains("<Date>2026-03-01</Date>", updateInfo);
            }
        }

        [Fact]
        public void InstallerUpdatesAreFilteredAndMaintenanceRequiredOnesHidden()
        {
            // Installed version 1.0.0 is the baseline: pack 5 (0.9.0) is older and is dropped.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKey + InstalledGuid))
                key.SetValue("DisplayVersion", "1.0.0");
            // A 64-bit Windows has the 32-bit programs' list too; a 64-bit process reads both.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall").Close();
            using (var server = new UpdateServer())
            {
                server.Put("BelviLixUpdate.xml", "<InstallPackArray><products>" +
                    InstallPack("{AAAAAAAA-0000-0000-0000-000000000001}", "1.1.0", "24.0", "Ventilation", false) +
                    InstallPack("{AAAAAAAA-0000-0000-0000-000000000002}", "1.2.0", "24.0", "Ventilation", true) +
                    InstallPack("{AAAAAAAA-0000-0000-0000-000000000003}", "1.3.0", "24.0", "Electrical", false) +
                    InstallPack("{AAAAAAAA-0000-0000-0000-000000000004}", "1.4.0", "25.0", "Ventilation", false) +
                    InstallPack("{AAAAAAAA-0000-0000-0000-000000000005}", "0.9.0", "24.0", "Ventilation", false) +
                    "</products></InstallPackArray>");
                server.PutLocation("mcrev", "BelviLixUpdate");
                var locations = new LocationReader { Program = "mcrev" };
                locations.ReadLocations();
                var compare = new InstallPackCompare
                {
                    SelectedProgram = "mcrev",
                    SelectedProgramVersion = "24.2",
                    Location = locations.GetLocation("Local"),
                    Disciplines = new List<string> { "Ventilation" }
                };

                // Against program 24.2 and Ventilation: pack 2 requires maintenance, pack 3 is
                // Electrical, pack 4 needs 25.0 and pack 5 is older than 1.0.0. Only pack 1
                // (1.1.0) remains.
                compare.CheckBelviLixUpdates();

                Assert.Equal(new[] { "1.1.0" }, compare.UpdatedUpdates.Select(u => u.DisplayVersion));
            }
        }

        /// <summary>
        /// Keeps only the last byte count the downloader reports, so after a download it holds the
        /// final total.
        /// </summary>
        private class Progress : IDownloadProgressListener
        {
            public long Downloaded;

            public void CurrentProgressStatus(long downloaded)
            {
                Downloaded = downloaded;
            }
        }

        [Fact]
        public void InstallerIsDownloaded()
        {
            using (var server = new UpdateServer())
            {
                var pack = new InstallPack { FileName = "setup.msi", FileSize = 7, URL = server.Put("setup.msi", "install") };
                var progress = new Progress();
                var downloader = new Downloader { ProgressListener = progress };

                Assert.True(downloader.Download(pack, folder), downloader.LastError);

                Assert.Equal("install", File.ReadAllText(folder + @"\setup.msi"));
                // "install" is 7 characters and matches FileSize 7, so the last progress report
                // equals the full size.
                Assert.Equal(7, progress.Downloaded);
                File.Delete(folder + @"\setup.msi");
            }
        }

        [Fact]
        public void SizeMismatchIsReportedWithBothSizes()
        {
            using (var server = new UpdateServer())
            {
                server.Put("databases.xml", "<ProductArray><products>" +
                    FileUpdate("c.qpd", "2026-03-01T00:00:00", server.Put("c.qpd", "longer"), "Ventilation", null) + "</products></ProductArray>");
                server.PutLocation("mcrev", "databases");
                var locations = new LocationReader { Program = "mcrev" };
                locations.ReadLocations();
                var compare = new UpdateCompare { Content = "product", SelectedProgram = "mcrev", SelectedProgramVersion = "24.2",
                    PathInUserComputer = folder, Location = locations.GetLocation("Local"), Disciplines = new List<string> { "Ventilation" } };
                compare.CompareUpdates();
                var downloader = new Downloader();

                // The served c.qpd holds "longer" (6 characters) while the list says 5. The
                // installer holds "install" (7) while FileSize says 9. Both downloads fail.
                Assert.False(compare.DownloadUpdate(compare.FileNewOnes["c.qpd"]));
                Assert.False(downloader.Download(new InstallPack { FileName = "setup.msi", FileSize = 9, URL = server.Put("setup.msi", "install") }, folder));

                Assert.Equal("Downloaded file size (= 6) does not match the size on the server (= 5)", compare.LastError);
                Assert.Equal("Downloaded file size (= 7) does not match the size on the server (= 9)", downloader.LastError);
                // The downloader still wrote setup.msi before rejecting it, so the file is removed
                // here.
                File.Delete(folder + @"\setup.msi");
            }
        }

        [Fact]
        public void WrongLocationListAddressCannotConnect()
        {
            using (new UpdateServer())
            {
                // FreePort gives a port with nothing listening on it, so the location list request
                // cannot connect and ReadLocations throws ApplicationException.
                UpdateServer.SetLocationListUrl("http://127.0.0.1:" + UpdateServer.FreePort() + "/locations.xml");
                var error = Assert.Throws<ApplicationException>(() => new LocationReader { Program = "mcrev" }.ReadLocations());
                Assert.Equal("Could not connect to the server", error.Message);
            }
        }
    }
}
