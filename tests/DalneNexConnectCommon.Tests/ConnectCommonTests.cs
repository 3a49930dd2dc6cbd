/*
 * Tests shared module and feature logic without a host. It checks the distribution box view model
 * for its system list and for its rule that it continues only once a system is chosen. It checks
 * the button utilities that copy configuration feature infos onto buttons. It also checks a test
 * module and feature: the module lists feature types found by reflection in this assembly, and the
 * feature reports a failed operation to its subscribers as one cancel report.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelviLix.Plugins;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Extensions;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.ViewModels;
using MagiDefines;
using RenriRix.Data;
using Xunit;

namespace DalneNexConnectCommon.Tests
{
    public class ConnectCommonTests
    {
        [Fact]
        public void DistributionBoxOnRevitOffersUndefinedSystemFirstAndContinuesOnceOneIsChosen()
        {
            var supply = new BelviLixProjectSystem { ID = "7", Name = "Supply air", SystemTypeID = EWA_SystemType.ewa_systype_suppair };
            var systems = new List<BelviLixProjectSystem> { supply };
            var vm = new DistributionBoxVM("Distribution box", new ProductData(), PluginPlatform.Revit, systems) { CloseWindow = () => { } };

            // A placeholder system with ID -1 comes first, before the project's systems.
            Assert.Equal(new[] { "Can be defined later", "Supply air" }, vm.BelviLixSystems.Select(s => s.Name));
            Assert.Equal("-1", vm.BelviLixSystems[0].ID);
            // The current box shares the same list instance, not a copy.
            Assert.Same(vm.BelviLixSystems, vm.CurrentDistBox.Systems);

            vm.CurrentDistBox.SelectedSystem = null;
            // With no system chosen, Continue refuses.
            Assert.False(vm.Continue());

            vm.CurrentDistBox.SelectedSystem = supply;
            Assert.True(vm.OkButtonEnabled);
            Assert.True(vm.Continue());
        }

        [Fact]
        public void FeatureInfosFromTheConfigurationReachTheirButtons()
        {
            var buttons = new List<Button>
            {
                new Button { FeatureKey = "Insert", IsEnabled = true, IsVisible = true },
                new Button { FeatureKey = "Search", IsEnabled = true, IsVisible = true },
            };
            var infos = new List<ConnectFeatureInfo> { new ConnectFeatureInfo { Key = "Search", IsEnabled = false, IsVisible = true, FeatureName = "Find", FeatureGroupKey = "Browse" } };

            // Infos are matched to buttons by key; buttons without a matching info keep their
            // state.
            ButtonUtils.ApplyChanges(buttons, infos, out _);

            Assert.True(buttons[0].IsEnabled);
            Assert.False(buttons[1].IsEnabled);
            // FeatureName becomes the button text, and FeatureGroupKey is copied across.
            Assert.Equal("Find", buttons[1].ButtonText);
            Assert.Equal("Browse", buttons[1].FeatureGroupKey);
        }

        [Fact]
        public void ModuleListsItsFeaturesAndAFeatureReportsItsStepsToTheHub()
        {
            var module = new TestModule();
            module.LoadModule(false, out CommonSettings _);
            Assert.Contains(typeof(TestFeature), module.FeatureTypes);
            // Types marked with IIgnoreFeature are left out of the feature list.
            Assert.DoesNotContain(typeof(IgnoredCommand), module.FeatureTypes);

            var feature = new TestFeature { Info = new ConnectFeatureInfo { Key = "Insert", IsEnabled = true } };
            // Before its first operation, the feature counts as stand-alone.
            Assert.True(feature.IsStandAlone);
            var reports = new List<FeatureInvokeEventArgs>();
            feature.OnFeatureInvoked += (sender, args) => reports.Add(args);

            feature.TryStartOperation();

            Assert.False(feature.IsStandAlone);
            Assert.Equal(FeatureStep.PostStep, reports.Single().Step);
            // StartOperation returns false, which maps to Cancel.
            Assert.Equal(FeatureStatus.Cancel, reports.Single().Status);
            Assert.Equal(RenriRix.Enums.FunctionEndStatus.Cancel, reports.Single().Status.ToFunctionEndStatus(null));
        }

        public class TestModule : ConnectModuleBase
        {
            public override string Key { get; protected set; } = "Test";

            public override bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos) => true;

            public override void LoadModule<T>(bool checkForUpdates, out T appSettings, params object[] parameters)
            {
                // Collects ConnectFeatureBase types from this test assembly, which is why
                // TestFeature and IgnoredCommand are both candidates.
                InitializeFeatureListForModule<ConnectFeatureBase>(Assembly.GetExecutingAssembly());
                IsLoaded = true;
                appSettings = null;
            }

            public override bool IsRibbonTabVisible() => true;
        }

        public class TestFeature : ConnectFeatureBase, IConnectFeature
        {
            public override bool TryStartPreOperation(params object[] parameters) => StartPreOperation(parameters);

            public override bool TryStartOperation(params object[] parameters)
            {
                var result = StartOperation(parameters);
                // Every operation, successful or not, raises one report, with its result turned
                // into a status.
                InvokeOnFeatureInvoked(new FeatureInvokeEventArgs(FeatureStep.Operating, result.ToFeatureStatus(), parameters));
                return result;
            }

            public override bool TryStartPostOperation(params object[] parameters) => StartPostOperation(parameters);

            public override bool StartPreOperation(params object[] parameters) => true;

            /// <summary>
            /// Always false, so each operation reports Cancel.
            /// </summary>
            public override bool StartOperation(params object[] parameters) => false;

            public override bool StartPostOperation(params object[] parameters) => true;
        }

        /// <summary>
        /// Behaves like TestFeature; only the marker interface keeps it out of the module's feature
        /// list.
        /// </summary>
        public class IgnoredCommand : TestFeature, IIgnoreFeature
        {
        }
    }
}
