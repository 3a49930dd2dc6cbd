using System;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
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

        /// <summary>The component's config as the edit command makes it (CompEdit.GetNetCompConfig).</summary>
        private static NetComponentConfig Config(NetComponent component)
        {
            var properties = ComponentPropertyManager.Instance.GetCompConfig(component.GetType()).PropertyList;
            return new ConfigFactory().Create(component, properties);
        }
    }
}
