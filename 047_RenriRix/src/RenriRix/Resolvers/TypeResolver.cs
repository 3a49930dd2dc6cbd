using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using EO.WebBrowser;
using RenriRix.Enums;
using RenriRix.Handlers;

namespace RenriRix.Resolvers
{
    public static class TypeResolver
    {
        /// <summary>
        /// Type full name to the newest loaded embedded assembly defining it.
        /// </summary>
        private static Dictionary<string, Assembly> TypeToDynamicAssemblyMapping { get; set; } = new Dictionary<string, Assembly>();
        /// <summary>
        /// A null value marks a type name defined in more than one referenced assembly, so it
        /// resolves to nothing.
        /// </summary>
        private static Dictionary<string, Assembly> TypeToReferencedAssemblyMapping { get; set; } = new Dictionary<string, Assembly>();

        public static void InitTypeResolver()
        {
            InitTypeToReferencedAssemblyMapping();
            AppDomain.CurrentDomain.TypeResolve += OnTypeResolveHandler;
        }

        /// <summary>
        /// Loads every referenced assembly and enumerates all its types, so it is costly.
        /// </summary>
        private static void InitTypeToReferencedAssemblyMapping()
        {
            int counterAssembly=0;
            int counterType=0;
            foreach (AssemblyName assemblyName in Assembly.GetExecutingAssembly().GetReferencedAssemblies())
            {
                counterAssembly++;
                Assembly assembly = Assembly.Load(assemblyName);
                foreach (Type type in assembly.GetTypes())
                {
                    counterType++;
                    //for some reason the TypeResolver sometimes emits the same type multiple times
                    
                    if (TypeToReferencedAssemblyMapping.ContainsKey(type.FullName ?? throw new InvalidOperationException("type.FullName is null!")))
                    {
                        TypeToReferencedAssemblyMapping[type.FullName] = null;
                    }
                    else
                    {
                        TypeToReferencedAssemblyMapping.Add(type.FullName, assembly);
                    }
                }
            }

            ErrorHandler.LogError($"Type resolver counted {counterAssembly} referenced assemblies (by Controller) with {counterType} types combined.", ErrorLevel.INFO);
        }

        private static Assembly OnTypeResolveHandler(object sender, ResolveEventArgs args)
        {
            //We're interested only in web requests initiated on controller
            if (!ConfigManager.IsInsideConnectCode)
            {
                return null;
            }

            // Each stack check walks the whole stack trace, including file names, so it is costly
            // on every resolve.
            if (!IsAssemblyInStackTrace(@"DalneNex"))
            {
                //Early stop before reviewing dictionaries, so minimal extra overhead happens when loading (serialize/deserialize) DalneNexConnectionInfo based view models
                if (!ConfigManager.Runtime.IsConnect || IsAssemblyInStackTrace(AssemblyResolver.TargetAssemblyPostfix))
                { 
                    return null;
                }
            }

            string typeName = args.Name;

            //Resolve type from dynamically loaded assemblies - i.e. Newtonsoft, ... etc
            if (TypeToDynamicAssemblyMapping.ContainsKey(typeName))
            {
                return TypeToDynamicAssemblyMapping[typeName];
            }

            //Resolve type from referenced assemblies
            if (TypeToReferencedAssemblyMapping.ContainsKey(typeName))
            {
                return TypeToReferencedAssemblyMapping[typeName];
            }
            //We didn't find the type
            return null;
        }

        /// <summary>
        /// Call this when dynamically loading new assemblies
        /// </summary>
        public static bool TryAddAssemblyTypes(Assembly assembly)
        {
            try
            {
                AddAssemblyTypes(assembly);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Call this when dynamically loading new assemblies
        /// </summary>
        public static void AddAssemblyTypes(Assembly assembly) 
        {
            // Skips an assembly already mapped; keyed by instance, so a second load of the same
            // bytes is enumerated again.
            if (TypeToDynamicAssemblyMapping.Values.Contains(assembly))
            {
                return;
            }
            foreach (Type type in assembly.GetTypes())
            {
                //If we're about to overwrite the assembly resolver for a type with an older version, overwrite it!
                if (TypeToDynamicAssemblyMapping.ContainsKey(type.FullName))
                {
                    //Overwrite if (already referenced) assembly is older
                    //Else if true, it means we've got the same version already from the same assembly - can happen due to some reasons like an exception in one assembly throwing and another...
                    if (TypeToDynamicAssemblyMapping[type.FullName].GetName().Version < assembly.GetName().Version)
                    {
                        TypeToDynamicAssemblyMapping[type.FullName] = assembly;
                    }
                }
                else
                {
                    TypeToDynamicAssemblyMapping.Add(type.FullName, assembly);
                }
            }
        }

        /// <summary>
        /// Matches by source file path, so it only sees frames with debug symbols available.
        /// </summary>
        private static bool IsAssemblyInStackTrace(string partialName)
        {
            return new StackTrace(true).GetFrames()
                .SkipWhile(f => f.GetMethod().Name == nameof(IsAssemblyInStackTrace)).Skip(1).ToList()
                .Exists(f => f?.GetFileName()?.Contains(partialName) == true);
        }
    }
}
