using System;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator;
using JaldeMex.EAP.Plugin.ViewModels;
using JaldeMex.EAP.Plugin.ViewModels.EditorModels;
using JaldeMex.EAP.SingleLineDiagram;
using Xunit;

namespace JaldeMexEAP.Tests
{
    /// <summary>
    /// The component editors' view models, built as the edit command builds them: the component's config from the
    /// calculation service's property list and the component's values. Same class as the placements, so that one
    /// calculation service host serves both.
    /// </summary>
    public partial class PlaceFromRunnerTests
    {
        [Fact]
        public void ACalculatedBreakerKeepsItsTripUnitRatingAndSettingsWhenItsEditorOpens()
        {
            // A calculated breaker whose trip unit rating, 160 A, is not the last one offered (250 A).
            var vm = new CircuitBreakerSolutionViewModel(Config(new NetCircuitBreaker { StandardTypeOf = "Industrial", Type = "Industrial", Range = "MouldedRange", BreakerDesignation = "MF36", Rating = "250", Pole = "3P3d", Curve = "TM", TripUnitRating = "160", IsSolutionLocked = "False", Capacity = "36", LongTime = "0.8" }));
            vm.InitializeAfterConstructor();

            Assert.Equal("160", vm.TripUnitRating);
            Assert.False(vm.IsSolutionLocked);
            Assert.Equal("0.8", vm.LongTime);
        }

        [Fact]
        public void AnMVSourceWhoseStoredMinimumPowerIsNotBelowItsMaximumOpensInTheEditor()
        {
            // 500 MVA at 20 kV; the minimum power is stored as it is, 600 MVA.
            var vm = new MVSourceViewModel(Config(new NetSource { Vr = "20", Sk3max = "500", Sk3min = "600" }, Limit("EC.CMP.ATT.Vr"), Limit("EC.HVNF.ATT.Sk3max"), Limit("EC.HVNF.ATT.Sk3min")));

            Assert.Equal("600", vm.Sk3min);
            Assert.Equal(15.9, vm.Ik3max);
        }

        [Fact]
        public void AnLVSourceWithNoIk3maxTakesItsIefInTheEditor()
        {
            // No Ik3max is stored, so Ief has no Ik3max to be checked against.
            var vm = new LVSourceViewModel(Config(new NetLvNetworkFeeder { Vr = "400", Ik3max = "", If = "10" },
                Limit("EC.CMP.ATT.Vr"), Limit("EC.LVNF.ATT.CosPhiShortCircuit"), Limit("EC.LVNF.ATT.Ik1min"), Limit("EC.LVNF.ATT.Ik3max", "100"),
                Limit("EC.LVNF.ATT.If", "100"), Limit("EC.CMP.ATT.SystemEarthingArrangement"), Limit("EC.LVNF.ATT.Ir"),
                Limit("EC.LVNF.ATT.IsEquipotentialBonding"), Limit("EC.LVNF.ATT.VoltageDropPercentage")));

            Assert.Equal("", vm.Ik3max);
            Assert.Equal("10", vm.If);
        }

        [Fact]
        public void APassiveLoadsPowersFollowItsPowerAfterAnIrThatIsNoNumber()
        {
            var vm = new PassiveLoadViewModel(Config(new NetLoad { Pr = "10000", CosPhiRated = "0.8" }));
            vm.ModelInteractionEvent += (command, args) => command == ModelInteractionCommand.GetSourceVr ? "400" : null;
            string sr = vm.Sr;

            Assert.Throws<FormatException>(() => vm.Ir = "ten");
            vm.Pr = "20";

            Assert.NotEqual(sr, vm.Sr);
        }

        [Fact]
        public void APaletteButtonWithNoDrawingOpenDoesNothing()
        {
            // In a domain of its own, where no drawing has been opened.
            AppDomain session = AppDomain.CreateDomain("palette", null, AppDomain.CurrentDomain.SetupInformation);
            session.DoCallBack(ClickAPaletteButton);
            AppDomain.Unload(session);
        }

        private static void ClickAPaletteButton()
        {
            var lists = new Dictionary<SLDPaletteElementEnumeration, List<SLDPaletteElement>>();
            foreach (SLDPaletteElementEnumeration kind in Enum.GetValues(typeof(SLDPaletteElementEnumeration)))
                lists[kind] = new List<SLDPaletteElement>();
            var palette = new SLDToolPaletteViewModel(lists);
            Assert.Null(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);

            palette.ButtonCommand.Execute("_ECODIALPLACEPASSIVELOAD");
        }

        /// <summary>
        /// The component's config as the edit command makes it (CompEdit.GetNetCompConfig), from the calculation
        /// service's property list, or from the given one where the service's list does not hold the component's ids.
        /// </summary>
        /// <summary>A value of a property with no Power10Ratio keeps its size both ways: 1000 stays 1000.</summary>
        [Fact]
        public void AValueWithoutAPowerOfTenRatioIsConvertedUnchanged()
        {
            var prop = new ElectricalPropertyAttribute();

            Assert.Equal(1000.0, new LocalRegionMigrator().ConvertUnit(1000, prop));
            Assert.Equal(1000.0, new EngineRegionMigrator().ConvertUnit(1000, prop));
        }

        private static NetComponentConfig Config(NetComponent component, params ElectricalPropertyAttribute[] properties)
        {
            if (properties.Length == 0)
                properties = ComponentPropertyManager.Instance.GetCompConfig(component.GetType()).PropertyList.ToArray();
            return new ConfigFactory().Create(component, properties);
        }

        /// <summary>A property of the component's configuration, with its upper limit if it has one.</summary>
        private static ElectricalPropertyAttribute Limit(string id, string max = null)
        {
            return new ElectricalPropertyAttribute { Id = id, Max = max == null ? null : new Max { Text = max } };
        }
    }
}
