/*
 * Starts individual modules against a model host and checks what they set up: settings and
 * buttons, the panel of a module without features, the visibility of stacked buttons, the news
 * launcher and the update checker. Each module is started with InitializeOnStartup before anything
 * reads its static settings or panels. Feature states from the configuration are applied
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common.Data;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    public class ModuleTests
    {
        /// <summary>
        /// The smallest model the modules start on: one level and its active plan view.
        /// </summary>
        private static readonly string[] EmptyModel =
        {
            "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
            "2 ViewPlan name=\"Level 1 plan\" level=1 active"
        };

        [Fact]
        public void AModuleLoadsItsSettingsAndTheConfigurationsFeatureStateReachesItsButton()
        {
            var document = Model.Load(EmptyModel);
            var module = new DalneNex.Connect.Revit.Wide.MCCApp();

            Assert.Equal(Result.Succeeded, module.InitializeOnStartup(Model.Controlled(document), false));

            var settings = DalneNex.Connect.Revit.Wide.MCCApp.AllSettings;
            Assert.True(module.IsLoaded);
            Assert.StartsWith("Wide BelviLix Connect", settings.AppName);
            // The Wide module defines exactly one button, so Single also shows there is no other.
            var button = settings.RevitSettings.Buttons.Single();
            Assert.Equal("WideMCSTInsert", button.FeatureKey);
            Assert.Contains(typeof(DalneNex.Connect.Revit.Wide.Commands.Insert), module.FeatureTypes);

            // The info is matched to the button by Key equal to FeatureKey, and its enabled,
            // visible and plain-endpoint flags are copied onto the button.
            settings.ApplyFeatureInfosToButtons(new List<ConnectFeatureInfo>
            {
                new ConnectFeatureInfo { Key = "WideMCSTInsert", ModuleKey = "Wide", IsEnabled = true, IsVisible = true, HasPlainEndpoint = true }
            });
            Assert.True(button.IsEnabled);
            Assert.True(button.IsVisible);
            Assert.True(button.HasPlainEndpoint);
        }

        [Fact]
        public void AFeaturelessModuleStartsWithAnEmptyPanelNamedAfterItsKey()
        {
            var document = Model.Load(EmptyModel);
            var module = new DalneNex.Connect.Revit.Caldalix.MCCApp();

            Assert.Equal(Result.Succeeded, module.InitializeOnStartup(Model.Controlled(document), false));

            // Without features, the panel is named after the module key and gets no buttons.
            Assert.Equal("Caldalix", module.AllSettings.RevitSettings.PanelName);
            Assert.Empty(module.AllSettings.RevitSettings.Buttons);
        }

        [Fact]
        public void AButtonLeftAloneVisibleInItsStackStaysOnThePanel()
        {
            var document = Model.Load(EmptyModel);
            var application = Model.Controlled(document);
            var module = new DalneNex.Connect.Revit.Welvidor.MCCApp();
            Assert.Equal(Result.Succeeded, module.InitializeOnStartup(application, false));

            // The configuration hides Help and Contact, which share About's stack.
            Assert.Equal(Result.Succeeded, module.InitializeModuleUIOnStartup(application, new List<ConnectFeatureInfo>
            {
                new ConnectFeatureInfo { Key = "DalneNexHelp", ModuleKey = "DalneNex", IsEnabled = true, IsVisible = false },
                new ConnectFeatureInfo { Key = "DalneNexContact", ModuleKey = "DalneNex", IsEnabled = true, IsVisible = false }
            }));

            var panel = application.GetRibbonPanels("BelviLix Connect").Single();
            // About stays visible even though both of its stack partners are hidden.
            Assert.Contains(panel.GetItems(), i => i is PushButton b && b.ClassName == typeof(DalneNex.Connect.Revit.Welvidor.About).FullName && b.Visible);
        }

        [Fact]
        public void TheNewsAreOfferedOnlyWithABelviLixVersion()
        {
            var handler = new DalneNex.Connect.Revit.MagiNewsHandler("2024", "2024.1");
            // A BelviLix version is given, so launching creates the private starter.
            handler.LaunchMagiNews();
            var starter = (DalneNex.Connect.Common.MagiNewsStarter)typeof(DalneNex.Connect.Revit.MagiNewsHandler)
                .GetField("maginews", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(handler);
            Assert.True(starter.IsRunning);
            // The caller is Revit followed by the first constructor argument.
            Assert.Equal("Revit2024", starter.Caller);
            handler.CloseMagiNews();
            Assert.False(starter.IsRunning);

            var withoutBelviLix = new DalneNex.Connect.Revit.MagiNewsHandler("2024", null);
            withoutBelviLix.LaunchMagiNews();
            // With a null BelviLix version, the launch creates nothing and the field stays null.
            Assert.Null(typeof(DalneNex.Connect.Revit.MagiNewsHandler)
                .GetField("maginews", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(withoutBelviLix));
        }

        [Fact]
        public void TheUpdateCheckIsSetUpForTheRunningRevitAndOffersNothingWithoutAnUpdateService()
        {
            var document = Model.Load(EmptyModel);
            var checker = new DalneNex.Connect.Revit.Utils.UpdateChecker(Model.Controlled(document));

            checker.Initialize();

            Assert.True(checker.IsInitialized);
            // The target drops the first two digits of the Revit version and appends 00, so 2024
            // gives Revit2400.
            Assert.Equal("Revit" + document.Application.VersionNumber.Substring(2) + "00", checker.Target);
            Assert.Equal("CurrentGuidForRev" + document.Application.VersionNumber, checker.AppId);
            // Result blocks until the check ends. With no update service, it reports false and the
            // shared flag stays false.
            Assert.False(checker.TryCheckForUpdateAsync().Result);
            Assert.False(DalneNex.Connect.Common.UpdateCheckerBase.UpdateAvailable);
        }
    }
}
