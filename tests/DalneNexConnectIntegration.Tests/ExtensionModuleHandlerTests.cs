/*
 * Checks that ExtensionModuleHandler finds extension modules in assemblies placed under its
 * ExtensionDirectory. Each test compiles a small C# source at run time with CSharpCodeProvider,
 * referencing the handler's own assembly, and writes the DLL into the extension folder. It then
 * calls TryGetExtensionModules and inspects the module returned.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using DalneNex.Connect.Extension.Internal;
using DalneNex.Connect.Integration;
using DalneNex.Connect.Integration.Extensions;
using Microsoft.CSharp;
using Xunit;

namespace DalneNex.Connect.Integration.Tests
{
    public class ExtensionModuleHandlerTests
    {
        // A small extension as a manufacturer would ship it: one module with one feature.
        private const string ExtensionSource = @"
using System;
using System.Collections.Generic;
using DalneNex.Connect.Extension.Data;
using DalneNex.Connect.Extension.Interfaces;

namespace Sample
{
    public class SampleModule : IExtensionModule
    {
        public ModuleInfo Info { get; } = new ModuleInfo
        {
            ModuleKey = ""SampleModule"",
            ModuleName = ""Sample"",
            ModuleVersion = new Version(1, 2, 3),
            PanelName = () => ""Sample Panel"",
            Features = new List<FeatureInfo> { new FeatureInfo { Key = ""SampleInsert"", HelpKey = ""SampleHelp"", CommandClassName = ""Sample.Commands.InsertCommand"" } },
        };

        public bool Initialize(params object[] args) { return true; }
    }
}";

        // An extension whose module derives from its own abstract base module.
        private const string LayeredExtensionSource = @"
using System;
using System.Collections.Generic;
using DalneNex.Connect.Extension.Data;
using DalneNex.Connect.Extension.Interfaces;

namespace Layered
{
    public abstract class ModuleBase : IExtensionModule
    {
        public abstract ModuleInfo Info { get; }

        public bool Initialize(params object[] args) { return true; }
    }

    public class LayeredModule : ModuleBase
    {
        public override ModuleInfo Info { get; } = new ModuleInfo
        {
            ModuleKey = ""LayeredModule"",
            ModuleName = ""Layered"",
            ModuleVersion = new Version(1, 0),
            PanelName = () => ""Layered Panel"",
            Features = new List<FeatureInfo>(),
        };
    }
}";

        [Fact]
        public void AModuleBesideItsAbstractBaseModuleIsLoaded()
        {
            // The assembly goes into a subfolder, so the test expects the handler to search below
            // ExtensionDirectory. It also expects the handler to pick the concrete LayeredModule
            // and pass over the abstract ModuleBase.
            var folder = Path.Combine(ExtensionModuleHandler.ExtensionDirectory, "Layered");
            Directory.CreateDirectory(folder);
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Drawing.dll",
                typeof(ExtensionModuleHandler).Assembly.Location })
            { OutputAssembly = Path.Combine(folder, "LayeredExtension.dll") };
            try
            {
                var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, LayeredExtensionSource);
                // Any compile errors are joined into the assertion message, so a failed build
                // shows its cause instead of a bare false.
                Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Errors.Cast<CompilerError>()));

                var modules = ExtensionModuleHandler.TryGetExtensionModules();

                Assert.Contains(modules, m => m.Info.ModuleKey == "LayeredModule");
            }
            finally
            {
                // Removing the folder afterwards keeps LayeredModule from being found by the other
                // test, whose Assert.Single expects exactly one module.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ExtensionModulesAreLoadedFromTheExtensionsFolder()
        {
            Directory.CreateDirectory(ExtensionModuleHandler.ExtensionDirectory);
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Drawing.dll",
                typeof(ExtensionModuleHandler).Assembly.Location })
            { OutputAssembly = Path.Combine(ExtensionModuleHandler.ExtensionDirectory, "SampleExtension.dll") };
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, ExtensionSource);
            Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Errors.Cast<CompilerError>()));

            // Assert.Single means SampleExtension.dll must hold the only module found in the
            // extension folder at this point.
            var module = Assert.Single(ExtensionModuleHandler.TryGetExtensionModules());

            Assert.Equal("SampleModule", module.Info.ModuleKey);
            // Loading a module is expected to have set up RuntimeInitializer's Config and
            // ErrorHandler as well.
            Assert.NotNull(RuntimeInitializer.Config);
            Assert.NotNull(RuntimeInitializer.ErrorHandler);
            // The assertions trace the conversion. The command class keeps only its last dotted
            // part, so Sample.Commands.InsertCommand becomes InsertCommand. ManufacturerName comes
            // from the module's PanelName delegate, and IntegratedAsseblyVersion comes from
            // ModuleVersion 1.2.3.
            var feature = module.Info.Features.Single().ConvertToConnectDynamicFeatureInfo(module.Info);
            Assert.Equal("SampleInsert", feature.Key);
            Assert.Equal("InsertCommand", feature.CommandClassName);
            Assert.Equal("Sample Panel", feature.ManufacturerName);
            Assert.Equal(new Version(1, 2, 3), feature.IntegratedAsseblyVersion);
        }
    }
}
