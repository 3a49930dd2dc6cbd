/*
 * Gives lazily cached facts about the assembly that contains this class: its simple name, its
 * version, the two together, and the folder it was loaded from. Each value is computed on first
 * access and reused after that.
 */
using System;
using System.IO;
using System.Reflection;

namespace RenriRix.Utils
{
    public static class AssemblyInfoHandler
    {
        private static Assembly assembly_m;
        private static Assembly assembly
        {
            get
            {
                if (assembly_m == null) assembly_m = Assembly.GetExecutingAssembly();
                return assembly_m;
            }
        }

        private static AssemblyName assemblyName_m;
        private static AssemblyName assemblyName
        {
            get
            {
                if (assemblyName_m == null) assemblyName_m = assembly.GetName();
                return assemblyName_m;
            }
        }

        public static string AssemblyName => assemblyName.Name;

        public static string AssemblyNameAndVersion => $"{AssemblyName} {AssemblyVersion}";

        private static string AssemblyDirectory_m;
        public static string AssemblyDirectory
        {
            get
            {
                if (AssemblyDirectory_m == null)
                    AssemblyDirectory_m = Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(assembly.CodeBase).Path));
                return AssemblyDirectory_m;
            }
        }

        public static Version AssemblyVersion => assemblyName.Version;
    }
}
