/*
 * Starts and stops an external news executable whose folder is read from the local-machine
 * registry. TryRun asks CreateProcess for a hidden, windowless process, and CreateProcess returns
 * null unless TryReadPath finds an existing executable. Apart from the version check, any failure
 * makes TryRun return false. TryShutdown kills running processes with the configured name and
 * reports whether at least one was killed.
 */
namespace Welvidor.BelviLix.Features.Common
{
  using System;
  using System.Linq;
  using System.IO;
  using Microsoft.Win32;
  using System.Diagnostics;

  public static class BelviLixNews
  {
    private static readonly string RegValue = "Directory";
    /// <summary>
    /// Serves both as the name used to find running processes and as the executable file name, with
    /// ".exe" appended.
    /// </summary>
    private static readonly string ProcessName = "MagiNews";
    private static readonly string Platform = "Revit";

    /// <summary>
    /// An empty or null version throws before the try block, so that exception reaches the caller.
    /// Every later exception becomes false. revitMajor and lngCode are passed into the argument
    /// string without checks.
    /// </summary>
    public static bool TryRun(string version, string revitMajor, string lngCode)
    {
      if(string.IsNullOrEmpty(version))
        throw new ArgumentException("version");

      try
      {
        var process = CreateProcess(version, revitMajor, lngCode);
        // CreateProcess gives null when no executable path was found, and the null-conditional
        // turns that into false.
        return process?.Start() ?? false;
      }
      catch (Exception)
      {
        return false;
      }
    }
    
    public static bool TryShutdown()
    {
      try
      {
        var killed = false;

        var active = Process.GetProcessesByName(ProcessName);
        // The lambda sets killed only after Kill returns. If Kill throws, the remaining processes
        // are not visited and false is returned, even when some processes were already killed.
        active.Where(p => p != null && p.Id != 0 && !p.HasExited).ToList().ForEach(p => { p.Kill(); killed = true; } );
        return killed;
      }
      catch (Exception)
      {
        return false;
      }
    }

    private static Process CreateProcess(string version, string rvtVersion, string lngCode)
    {
      if (!TryReadPath(out string path))
        return null;

      // For example, rvtVersion "2022" gives "\"Revit 2022\"", quoted so it stays one argument,
      // while an empty rvtVersion gives the bare platform word.
      var platform = string.IsNullOrEmpty(rvtVersion) ? Platform : $"\"{Platform} {rvtVersion}\"";
      var wspV = version.Contains(" ") ? $"\"{version}\"" : version;
      // With version "5.1 beta", rvtVersion "2022" and lngCode "en", the result is: BelviLix
      // "Revit 2022" "5.1 beta" CI:en.
      var args = $"BelviLix {platform} {wspV} CI:{lngCode}";

      return new Process
      {
        StartInfo = new ProcessStartInfo
        {
          WindowStyle = ProcessWindowStyle.Hidden,
          FileName = path,
          Arguments = args,
          UseShellExecute = false,
          CreateNoWindow = true
        }
      };
    }

    private static bool TryReadPath(out string path)
    {
      // Each null-conditional step stops at a missing subkey or value, leaving path null rather
      // than throwing.
      path = Registry.LocalMachine
                  ?.OpenSubKey("SOFTWARE")
                  ?.OpenSubKey("Welvidor Oy")
                  ?.OpenSubKey("BelviLix News")
                  ?.GetValue(RegValue)
                  ?.ToString();

      if (string.IsNullOrEmpty(path))
        return false;

      try
      {
        // Path.Combine can throw ArgumentException when the registry value contains characters
        // that are invalid in a path.
        path = Path.Combine(path, ProcessName + ".exe");
      }
      catch (ArgumentException)
      {
        return false;
      }

      return !string.IsNullOrEmpty(path) && File.Exists(path);
    }
  }
}
