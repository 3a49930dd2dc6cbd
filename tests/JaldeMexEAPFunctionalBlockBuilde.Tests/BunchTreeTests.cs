/*
 * Checks that FunctionalBunchFactory groups component lists into typed bunches and that
 * ElectricalProject links them into a tree rooted at the busbar. BuildModel gives a model of one
 * source line, one busbar and two load lines, which the tree test and the JSON round-trip test
 * share. The refusal test shows that the factory only takes a busbar on its own.
 */
using System.Collections.Generic;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Newtonsoft.Json;
using Xunit;

namespace JaldeMexEAPFunctionalBlockBuilde.Tests
{
    public class BunchTreeTests
    {
        internal static ModelDataInfo BuildModel()
        {
            var factory = new FunctionalBunchFactory();
            // Create on a list returns a general bunch. The casts rely on a feeder line giving a
            // source bunch, and on a load line or motor line giving a load bunch.
            var source = (SourceBunch)factory.Create(new List<NetComponent> { new NetLvNetworkFeeder { Ik3max = "25000" }, new NetCable(), new NetCircuitBreaker() });
            DistributionBunch board = factory.Create(new NetBusbar { Ks = "0.8" });
            var lighting = (LoadBunch)factory.Create(new List<NetComponent> { new NetCircuitBreaker(), new NetCable(), new NetLoad { Pr = "7500" } });
            var motor = (LoadBunch)factory.Create(new List<NetComponent> { new NetCircuitBreaker(), new NetCable(), new NetAsynchronousMotor() });
            return new ModelDataInfo { Source = source, Distribution = board, Loads = new List<LoadBunch> { lighting, motor } };
        }

        [Fact]
        public void ComponentsAreGroupedIntoBunchesAndTreeOfTheProject()
        {
            var project = new ElectricalProject(BuildModel());

            // The project makes one network for the busbar. The source goes under Upstream and the
            // loads under Downstream, in the order of the model's Loads list.
            DistributionBunch root = Assert.Single(project.Networks);
            var board = Assert.IsType<BusbarDistributionBunch>(root);
            Assert.Equal("0.8", ((NetBusbar)board.Distribution).Ks);
            var source = Assert.IsType<LVSourceBunch>(Assert.Single(board.Upstream));
            Assert.Equal("25000", ((NetLvNetworkFeeder)source.Source).Ik3max);
            Assert.IsType<PassiveLoadBunch>(board.Downstream[0]);
            Assert.IsType<AsynchronousMotorLoadBunch>(board.Downstream[1]);
        }

        [Fact]
        public void MixingABusbarWithOtherComponentsIsRefused()
        {
            Assert.Throws<JaldeMex.EAP.Common.NetworkException>(() =>
                new FunctionalBunchFactory().Create(new List<NetComponent> { new NetBusbar(), new NetCable() }));
        }

        [Fact]
        public void ProjectSurvivesAJsonRoundTrip()
        {
            // TypeNameHandling.Auto writes a type name wherever a value's runtime type differs
            // from its declared one. That lets the concrete bunch and component classes survive
            // deserialisation, so the casts below hold.
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            string json = JsonConvert.SerializeObject(new ElectricalProject(BuildModel()), settings);

            var copy = JsonConvert.DeserializeObject<ElectricalProject>(json, settings);

            var board = Assert.IsType<BusbarDistributionBunch>(Assert.Single(copy.Networks));
            Assert.Equal("0.8", ((NetBusbar)board.Distribution).Ks);
            var source = Assert.IsType<LVSourceBunch>(Assert.Single(board.Upstream));
            Assert.Equal("25000", ((NetLvNetworkFeeder)source.Source).Ik3max);
            var load = Assert.IsType<PassiveLoadBunch>(board.Downstream[0]);
            Assert.Equal("7500", ((NetLoad)load.Load).Pr);
            Assert.IsType<AsynchronousMotorLoadBunch>(board.Downstream[1]);
        }
    }
}
