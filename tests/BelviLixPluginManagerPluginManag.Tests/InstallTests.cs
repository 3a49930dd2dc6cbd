using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using BelviLix.PluginManager.PluginManagerWPF;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using Xunit;

namespace BelviLixPluginManagerPluginManag.Tests
{
  /// <summary>
  /// A script named msiexec.exe, first on the PATH, stands for the Windows installer: it records
  /// its arguments and exits with the code in a file beside it. Unix exit codes stop at 255, so
  /// 1602 and 3010 cannot be told apart here.
  /// </summary>
  public class InstallTests : IDisposable
  {
    private readonly string folder = Path.Combine(Path.GetTempPath(), "plugins-" + Guid.NewGuid().ToString("N"));

    public InstallTests()
    {
      Directory.CreateDirectory(folder);
      string installer = Path.Combine(folder, "msiexec.exe");
      // The script writes all its arguments to args and exits with the number read from code,
      // which Package sets for each test.
      File.WriteAllText(installer, "#!/bin/sh\necho \"$@\" > \"" + folder + "/args\"\nexit $(cat \"" + folder + "/code\")\n");
      Process.Start("chmod", "+x \"" + installer + "\"").WaitForExit();
      // Prepending the folder with a colon separator makes this script the first msiexec found on
      // the PATH.
      Environment.SetEnvironmentVariable("PATH", folder + ":" + Environment.GetEnvironmentVariable("PATH"));
    }

    public void Dispose()
    {
      Directory.Delete(folder, true);
    }

    /// <summary>
    /// Overrides LoadPlugin to report success, so the test exercises only InstallPlugin.
    /// </summary>
    private class Loader : PluginLoader
    {
      public override bool LoadPlugin(string pluginName, SettingsStorage.PluginStatus pluginStatus)
      {
        return true;
      }
    }

    private string Package(string exitCode)
    {
      // Writes the exit code the script will return, then builds a zip whose single entry is My
      // Plugin.msi.
      File.WriteAllText(Path.Combine(folder, "code"), exitCode);
      string zip = Path.Combine(folder, "plugin.zip");
      using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
      using (StreamWriter entry = new StreamWriter(archive.CreateEntry("My Plugin.msi").Open()))
        entry.Write("msi");
      return zip;
    }

    [Fact]
    public void ZipPackageIsUnpackedAndItsMsiInstalled()
    {
      string zip = Package("0");

      Assert.Equal(SettingsStorage.ErrorCodes.ERROR_SUCCESS, new Loader().InstallPlugin(zip));

      string args = File.ReadAllText(Path.Combine(folder, "args"));
      Assert.StartsWith("/i ", args);
      // The space in My Plugin.msi shows up as an underscore in the path handed to the installer.
      Assert.EndsWith("My_Plugin.msi\n", args);
      Assert.False(File.Exists(zip));
      // Dropping the leading /i and the trailing newline leaves the unpacked path, which must be
      // gone.
      Assert.False(File.Exists(args.Substring(3).Trim()));
    }

    [Fact]
    public void FailedOrMissingPackageIsReported()
    {
      Assert.Equal(SettingsStorage.ErrorCodes.ERROR_FAULT, new Loader().InstallPlugin(Package("1")));
      // Exit code 1 maps to ERROR_FAULT. A path that does not exist throws FileNotFoundException
      // instead of returning a code.
      Assert.Throws<FileNotFoundException>(() => new Loader().InstallPlugin(Path.Combine(folder, "missing.msi")));
    }
  }
}
