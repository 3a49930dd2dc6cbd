/*
 * Compiles a small extension module from source into the extensions folder, then runs the dynamic
 * loader and the app's module start-up on it against a model host. The test checks that the loaded
 * module keeps its key, that its panel takes its name from the module info, and that its single
 * feature becomes a button bound to a generic proxy command. The folder is deleted afterwards, so
 * other tests see no extension.
 */
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using DalneNex.Connect.App;
using DalneNex.Connect.Integration;
using DalneNex.Connect.Revit.Extensions;
using Microsoft.CSharp;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    public class ExtensionModuleTests
    {
        // An extension as a manufacturer ships it in the Extensions folder: one module with one feature.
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
            Features = new List<FeatureInfo> { new FeatureInfo { Key = ""SampleInsert"", HelpKey = ""SampleHelp"", CommandClassName = ""Sample.Commands.InsertCommand"",
                Image16x16 = new System.Drawing.Bitmap(16, 16), Image32x32 = new System.Drawing.Bitmap(32, 32), ToolTipImage = new System.Drawing.Bitmap(32, 32) } },
        };

        public bool Initialize(params object[] args) { return true; }
    }
}";

        [Fact]
        public void AnExtensionModuleIsLoadedAsAModuleAndGetsItsPanel()
        {
            var document = Model.Load("1 Level name=\"Level 1\" category=OST_Levels elevation=0", "2 ViewPlan name=\"Level 1 plan\" level=1 active");
            var application = Model.Controlled(document);
            Directory.CreateDirectory(ExtensionModuleHandler.ExtensionDirectory);
            try
            {
                // The app's assembly is referenced so that the extension interfaces used in the
                // source resolve, and the output lands in the folder the loader scans.
                var parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Drawing.dll", typeof(ExtensionModuleHandler).Assembly.Location })
                { OutputAssembly = Path.Combine(ExtensionModuleHandler.ExtensionDirectory, "SampleExtension.dll") };
                Assert.False(new CSharpCodeProvider().CompileAssemblyFromSource(parameters, ExtensionSource).Errors.HasErrors);

                // Single holds only while the freshly created folder contains just this one
                // assembly.
                var module = Assert.Single(DynamicMCCAppLoader.LoadDynamicModules());
                // The third argument is passed as null here.
                Assert.NotNull(new MCCRevitApp().TryInitializeAppModule(module, application, null));

                Assert.True(module.IsLoaded);
                Assert.Equal("SampleModule", module.Key);
                // The panel may sit on the default tab or on the BelviLix Connect tab. Joining
                // both lists and taking Single accepts either place, but only one panel in total.
                var panel = application.GetRibbonPanels().Concat(application.GetRibbonPanels("BelviLix Connect")).Single();
                Assert.Equal("Sample Panel", panel.Name);
                // The feature's button runs one of the proxy commands that Revit can find by name.
                Assert.Equal("DalneNex.Connect.Revit.Extensions.Commands.Proxy.ProxyCommand_001", ((PushButton)panel.GetItems().Single()).ClassName);
            }
            finally
            {
                // Later starts in this run find no extension.
                Directory.Delete(ExtensionModuleHandler.ExtensionDirectory, true);
            }
        }
    }
}
