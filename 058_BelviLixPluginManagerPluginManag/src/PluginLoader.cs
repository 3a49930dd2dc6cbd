/*
 * Installs a plugin package by running each of its installers in turn. A .zip is first unpacked
 * into a fresh temporary folder, and only the .msi and .exe files at its top level are kept. Any
 * other path is used as a single installer. Each .exe is started directly, and anything else is
 * passed to msiexec. The process exit codes are turned into one ErrorCodes value. Each installer,
 * and then the package itself, is deleted afterwards. Subclasses provide LoadPlugin.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.IO.Compression;
using static BelviLix.PluginManager.PluginManagerWPF.Models.SettingsStorage;

namespace BelviLix.PluginManager.PluginManagerWPF
{
    public abstract class PluginLoader
    {
        public abstract bool LoadPlugin(string pluginName, Models.SettingsStorage.PluginStatus pluginStatus);

        /// <summary>
        /// The result changes only when an installer fails or times out, so it holds the most
        /// recent non-success outcome, and a later exit code of 0 does not reset it.
        /// </summary>
        public ErrorCodes InstallPlugin(string pluginPath)
        {
            ErrorCodes result = ErrorCodes.ERROR_SUCCESS;

            List<string> filenames = ExtractZip(pluginPath);

            foreach (var filename in filenames)
            {
                // Stops the whole install if a listed file has disappeared since extraction,
                // before any later installer runs.
                if (!File.Exists(filename))
                {
                    throw new FileNotFoundException();
                }

                ProcessStartInfo psi = new ProcessStartInfo();
                psi.UseShellExecute = true;

                if (Path.GetExtension(filename).ToLower() == ".exe")
                {
                    psi.FileName = filename;
                }
                else
                {
                    psi.FileName = "msiexec.exe";
                    // Quotes the path so that msiexec receives it as one argument even if it
                    // contains spaces.
                    psi.Arguments = "/i \"" + filename + "\"";
                }

                using (Process p = Process.Start(psi))
                {
                    // Waits at most 240000 ms (four minutes); a process still running after that
                    // is reported as ERROR_FAULT below.
                    p.WaitForExit(240000);

                    if (p.HasExited)
                    {
                        if (p.ExitCode != 0)
                        {
                            result = ErrorCodes.ERROR_FAULT;

                            if (p.ExitCode == 1602)
                            {
                                //The installation was cancelled by the user.
                                result = ErrorCodes.ERROR_INSTALL_USEREXIT;
                            }
                            else if (p.ExitCode == 3010)
                            {
                                // Exit code 3010 still counts as an install, but it returns the
                                // reboot-required code instead of plain success.
                                result = ErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED;
                            }
                        }
                    }
                    else
                    {
                        result = ErrorCodes.ERROR_FAULT;
                    }
                }

                // Each installer is deleted after its run, whatever the outcome; a failure to
                // delete is ignored.
                DeletePacket(filename);
            }

            DeletePacket(pluginPath);

            return result;
        }

        private List<string> ExtractZip(string pluginPath)
        {
            List<string> result = new List<string>();

            if (!File.Exists(pluginPath))
            {
                throw new FileNotFoundException();
            }

            if (Path.GetExtension(pluginPath).ToLower() == ".zip")
            {
                try
                {
                    // A new GUID folder keeps extractions from colliding with each other or with
                    // leftovers from earlier runs.
                    var zipInstallationPath = Path.GetTempPath() + Guid.NewGuid().ToString();

                    if (!Directory.Exists(zipInstallationPath))
                    {
                        Directory.CreateDirectory(zipInstallationPath);
                    }

                    ZipFile.ExtractToDirectory(pluginPath, zipInstallationPath);

                    DirectoryInfo binDirectoryKmd = new DirectoryInfo(zipInstallationPath);
                    FileInfo[] binFilesKmd = binDirectoryKmd.GetFiles();
                    foreach (FileInfo binFileKmd in binFilesKmd)
                    {
                        // Replaces spaces with underscores in the top-level file names, so "My
                        // Setup.msi" becomes "My_Setup.msi" before the list is built.
                        File.Move(binFileKmd.FullName, binFileKmd.DirectoryName + @"\" + binFileKmd.Name.Replace(" ", "_"));
                    }

                    // GetFiles is not recursive, so installers inside subfolders of the zip are
                    // not returned; an empty list means nothing gets installed.
                    result = Directory.GetFiles(zipInstallationPath).Where(x => Path.GetExtension(x).ToLower() == ".msi" || Path.GetExtension(x).ToLower() == ".exe").ToList();
                }
                catch (Exception)
                {
                    // Every extraction or rename failure is replaced by this one message, and the
                    // original exception is discarded.
                    throw new Exception("Plugin Manager couldn't install the zip package. Try to install manually from www.plugins-vendor.example.");
                }
            }
            else
            {
                result.Add(pluginPath);
            }

            return result;
        }

        /// <summary>
        /// Ignores any deletion error and always returns true, so callers cannot tell whether the
        /// file was removed.
        /// </summary>
        private bool DeletePacket(string pluginPath)
        {
            try
            {
                if (File.Exists(pluginPath))
                {
                    File.Delete(pluginPath);
                }
            }
            catch
            {

            }
            return true;
        }

    }
}
