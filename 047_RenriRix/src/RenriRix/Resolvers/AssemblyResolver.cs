/*
 * Supplies assemblies the runtime cannot find on its own, once InitAssemblyResolver has hooked the
 * AppDomain event. When the config flag is set, the requested name is first looked up as an
 * embedded resource and loaded from its bytes, with its types registered in TypeResolver.
 * Otherwise it falls back to a referenced assembly of the same name and an equal or newer version.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace RenriRix.Resolvers
{
    public static class AssemblyResolver
    {
        public static string TargetAssemblyPostfix = "_ForMCC";
        public static void InitAssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;
        }

        private static Assembly CurrentDomainOnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            
            // Outside that mode null is returned, which leaves resolution to other handlers or to
            // failure.
            if (!ConfigManager.IsInsideConnectCode)
            {
                return null;
            }
        
            AssemblyName argsAssemblyName = new AssemblyName(args.Name);

            // The resource name drops the postfix from this assembly's name, so an assembly named
            // Foo_ForMCC that is asked for Bar looks for Foo.EmbeddedLibraries.Bar.dll.
            string resourceName = executingAssembly.GetName().Name.Replace(TargetAssemblyPostfix, string.Empty) +
                                  ".EmbeddedLibraries." + argsAssemblyName.Name + ".dll";
            using (Stream stream = executingAssembly.GetManifestResourceStream(resourceName))
            {
                if (stream != null)
                {
                    byte[] assemblyData = new byte[stream.Length];
                    stream.Read(assemblyData, 0, assemblyData.Length);

                    Assembly assembly = Assembly.Load(assemblyData);
                    TypeResolver.TryAddAssemblyTypes(assembly);
                        
                    return assembly;
                }
            }

            //For project referenced dlls that already exists just load it from run directory as server does the same
            AssemblyName matchingReferencedAssemblyName = executingAssembly.GetReferencedAssemblies()
                .FirstOrDefault(a => a.Name == argsAssemblyName.Name
                                     && a.Version >= argsAssemblyName.Version);

            if (matchingReferencedAssemblyName == null)
            {
                return null;
            }
            //Couldn't find byte[], try to load assembly by name if can be found
            return Assembly.Load(matchingReferencedAssemblyName.FullName);
        }
    }
}
