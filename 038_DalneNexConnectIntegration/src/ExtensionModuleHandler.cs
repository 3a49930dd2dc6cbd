/*
 * Finds extension modules by loading every DLL under the directory resolved from the name
 * "Extensions" and creating each concrete class that implements IExtensionModule.
 * TryGetExtensionModules first registers the shared error and config handlers with the runtime,
 * once per process. It then hands each file to TryGetModules, which relies on TryGetModuleClasses,
 * and sorts the combined list. A file that fails is logged and skipped, so the other files still
 * load. A missing or empty directory, or a failure of the whole pass, yields null instead of a
 * list.
 */
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Extension.Interfaces;
using DalneNex.Connect.Extension.Internal;
using DalneNex.Connect.Integration.Handlers;
using RenriRix.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace DalneNex.Connect.Integration
{
    public static class ExtensionModuleHandler
    {
        /// <summary>
        /// The lock makes the check-and-set atomic, so concurrent first callers register the
        /// handlers only once.
        /// </summary>
        private static readonly object environmentInitializationLock = new object();
        private static string ExtensionDirectoryName = "Extensions";
        public static string ExtensionDirectory { get; } = AssemblyUtils.GetFullPath(ExtensionDirectoryName);
        /// <summary>
        /// This flag is set only after both initializers return. If either throws, it stays false
        /// and the next call tries again.
        /// </summary>
        private static bool environmentInitialized;

        private static void InitializeExtensionEnvironment()
        {
            lock (environmentInitializationLock)
            {
                if (!environmentInitialized)
                {
                    RuntimeInitializer.InitializeErrorHandler(ErrorHandler.Instance);
                    RuntimeInitializer.InitializeConfig(ConfigHandler.Instance);
                    environmentInitialized = true;
                }
            }
        }

        /// <summary>
        /// Attempts to get all extension modules
        /// </summary>
        public static List<IExtensionModule> TryGetExtensionModules()
        {
            try
            {
                InitializeExtensionEnvironment();

                var path = ExtensionDirectory;
                // Callers must handle null here, because a missing directory gives null and not an
                // empty list.
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                {
                    ErrorUtils.LogMessage($"The extensions directory: '{path}' does not exists.",
                        ConnectErrorLevel.Warning, ConnectErrorCode.LoadExtensionModule);
                    return null;
                }

                // AllDirectories also picks up DLLs in subfolders. A DLL without module types adds
                // an empty list.
                var files = Directory.GetFiles(path, "*.dll", SearchOption.AllDirectories);

                var modules = new List<IExtensionModule>();

                // An empty folder yields null. A folder whose DLLs hold no modules still returns
                // an empty list.
                if (files.Length == 0)
                {
                    ErrorUtils.LogMessage("No extension modules found.",
                        ConnectErrorLevel.Warning, ConnectErrorCode.LoadExtensionModule);
                    return null;
                }

                foreach (var file in files)
                {
                    // Null means this file failed and the failure was already logged.
                    var extensionModules = TryGetModules(file);
                    if (extensionModules != null)
                        modules.AddRange(extensionModules);
                }

                // Modules with a PanelOrderKey get the prefix "A", so they precede every module
                // without one, which sort as "B" plus the panel name. Example: key "2" becomes
                // "A2" and panel "Alpha" becomes "BAlpha", so the keyed module comes first. The
                // comparison is ordinal, so "A10" sorts before "A2". A null PanelName delegate
                // gives just "B".
                modules.Sort((module1, module2) =>
                {
                    string o1 = !string.IsNullOrEmpty(module1.Info.PanelOrderKey) ? "A" + module1.Info.PanelOrderKey : "B" + module1.Info.PanelName?.Invoke();
                    string o2 = !string.IsNullOrEmpty(module2.Info.PanelOrderKey) ? "A" + module2.Info.PanelOrderKey : "B" + module2.Info.PanelName?.Invoke();

                    return string.Compare(o1, o2, StringComparison.Ordinal);
                });

                return modules;
            }
            catch (Exception e)
            {
                // Release builds only log. Other builds go through HandleError with
                // throwErrorException false. In both cases nothing is rethrown and the method
                // returns null.
                if (RenriRix.ConfigManager.Runtime.IsReleaseBuild)
                {
                    ErrorUtils.LogError("Extension module loading failed.",
                        exception: e, level: ConnectErrorLevel.Error, errorCode: ConnectErrorCode.InitializeExtensionModules);
                }
                else
                {
                    ErrorUtils.HandleError(e, ConnectErrorLevel.Error, ConnectErrorCode.InitializeExtensionModules, throwErrorException: false);
                }
            }

            return null;
        }

        /// <summary>
        /// Each type is created through its public parameterless constructor. If any constructor is
        /// missing or throws, every module from this file is dropped and a warning is logged.
        /// </summary>
        private static IEnumerable<IExtensionModule> TryGetModules(string file)
        {
            try
            {
                var moduleClasses = TryGetModuleClasses(file);

                if (moduleClasses != null)
                {
                    return moduleClasses.ToList().ConvertAll(t => Activator.CreateInstance(t) as IExtensionModule);
                }
            }
            catch (Exception e)
            {
                ErrorUtils.LogError("Failed to get extension module.", e, ConnectErrorLevel.Warning, ConnectErrorCode.LoadExtensionModule);
            }

            return null;
        }

        private static IEnumerable<Type> TryGetModuleClasses(string file)
        {
            try
            {
                ErrorUtils.LogMessage($"Attempting to load an extension module '{file}'.");
                // LoadFrom loads the assembly into the current application domain.
                var assembly = Assembly.LoadFrom(file);
                // Only types that directly list IExtensionModule among their implemented
                // interfaces are kept. Abstract types and interfaces are skipped, since they cannot be created.
                return assembly.DefinedTypes
                    .ToList()
                    .Where(ti => !ti.IsAbstract && !ti.IsInterface && ti.ImplementedInterfaces.Contains(typeof(IExtensionModule)))
                    .ToList()
                    .ConvertAll(ti => ti.AsType());
            }
            catch (ReflectionTypeLoadException e)
            {
                // For ReflectionTypeLoadException, we need to get additional information
                string loaderExceptions = string.Join("\n", e.LoaderExceptions.ToList().ConvertAll(ie => ie.ToString()));
                // DefinedTypes throws this exception when some types cannot load, so the whole
                // file then yields null. The loader errors go into the log, one per line.
                ErrorUtils.LogError($"Failed to get extension module classes. Additional information regarding the ReflectionTypeLoadException: {loaderExceptions}", e, ConnectErrorLevel.Warning, ConnectErrorCode.LoadExtensionModule);
            }
            catch (Exception e)
            {
                ErrorUtils.LogError("Failed to get extension module classes.", e, ConnectErrorLevel.Warning, ConnectErrorCode.LoadExtensionModule);
            }

            return null;
        }

        private static AppDomain CreateSandbox()
        {
            var permissionSet = new PermissionSet(PermissionState.None);

            var domainSetup = new AppDomainSetup();

            // Create a new AppDomain with the specified permissions
            var sandboxDomain = AppDomain.CreateDomain("BelviLixConnectExtensionsSandbox", AppDomain.CurrentDomain.Evidence, domainSetup, permissionSet);
            return sandboxDomain;
        }
    }
}
