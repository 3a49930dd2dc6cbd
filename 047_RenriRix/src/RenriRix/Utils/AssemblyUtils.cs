/*
 * Reads facts about an assembly and resolves paths relative to an assembly's folder. Every method
 * with an optional assembly falls back to Assembly.GetCallingAssembly, which is the assembly that
 * called that method. IsModuleLoaded builds on EnsureFullPath and GetFullPath to check whether a
 * file or assembly name is among the assemblies loaded in the current AppDomain.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace RenriRix.Utils
{
    public static class AssemblyUtils
    {
        public static string GetAssemblyDirectory(Assembly assembly = null)
        {
            assembly = assembly ?? Assembly.GetCallingAssembly();
            return Path.GetDirectoryName(System.Uri.UnescapeDataString(new System.UriBuilder(assembly.CodeBase).Path));
        }

        public static bool IsLoadedFromGAC(Assembly assembly = null)
        {
            assembly = assembly ?? Assembly.GetCallingAssembly();
            return assembly.GlobalAssemblyCache;
        }

        public static System.Version GetVersion(Assembly assembly = null)
        {
            assembly = assembly ?? Assembly.GetCallingAssembly();
            return assembly.GetName().Version;
        }

        public static string GetVersionStr(Assembly assembly = null)
        {
            // The resolved assembly is passed on; with null, GetVersion would resolve the caller
            // as this class's own assembly.
            assembly = assembly ?? Assembly.GetCallingAssembly();
            return GetVersion(assembly).ToString(3);
        }

        public static string GetApplicationTitle(Assembly assembly = null)
        {
            assembly = assembly ?? Assembly.GetCallingAssembly();
            var name = assembly.GetName();
            var manifestModule = assembly.ManifestModule;
            string[] concatenaed = new string[6]
                        {
                            manifestModule.FullyQualifiedName,
                            manifestModule.Name,
                            manifestModule.ScopeName,
                            manifestModule.Assembly.GetName().Name,
                            manifestModule.Assembly.GetName().FullName,
                            manifestModule.Assembly.FullName
                        };
            var lenConcated = string.Join("\n", concatenaed).Length;
            var title = name.Name + " " + name.Version.ToString(3);
            return title;
        }

        public static string EnsureFullPath(string path)
        {
            // A relative path goes to GetFullPath with no assembly, so it is resolved against the
            // folder of the assembly that contains this class, not the caller's.
            return Path.IsPathRooted(path) ?
                path :
                GetFullPath(path);
        }

        public static string GetFullPath(string subpath, Assembly assembly = null)
        {
            return Path.GetFullPath(Path.Combine(GetAssemblyDirectory(assembly), subpath));
        }

        public static bool IsModuleLoaded(string file)
        {
            // An empty string also raises ArgumentNullException.
            if (string.IsNullOrEmpty(file)) throw new System.ArgumentNullException(nameof(file), "Parameter is null or empty!");

            string path = EnsureFullPath(file);
            string name = Path.GetFileName(path);
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            // A path containing a backslash must exist on disk and equal a loaded assembly's
            // Location. Otherwise the file-name part is compared with each assembly's simple name.
            if (file.Contains('\\'))
            {
                return File.Exists(path) && assemblies.Exists(a => a.Location == path);
            }
            else
            {
                return assemblies.Exists(a => a.GetName().Name == name);
            }
        }
    }
}
