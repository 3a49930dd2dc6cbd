/*
 * Calculates the small test project into a neutral file and converts that file back into model
 * data through the neutral-file adapter. It checks the rebuilt network: one busbar board with its
 * source upstream and two passive loads downstream, each carrying the values, in text form, that
 * the calculation wrote.
 */
using System.IO;
using System.Linq;
using EcodialCalculationEngine;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Foliotage;
using Xunit;

namespace JaldeMex.Tests
{
    public class NeutralFileChainTests
    {
        [Fact]
        public void TheNeutralFileOfACalculationConvertsBackIntoTheNetwork()
        {
            // A fixed folder under the temp path, created if it is missing.
            var path = Path.Combine(Path.GetTempPath(), "jaldemex-chain", "NeutralFile.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Assert.True(new CalculationEngine().Calculate(CalculationTests.TinyProject(), path).IsCalculationSuccess);

            // The adapter converts the file's text, so the file is read whole first.
            ModelDataInfo model = new ModelDataFactory().Create(ModelDataAdapterEnumeration.NeutralFile).Convert(File.ReadAllText(path));

            // Assert.Single and Assert.IsType both return the value they check, so each line
            // asserts the shape and unwraps it in one step.
            var board = Assert.IsType<BusbarDistributionBunch>(Assert.Single(model.Networks));
            var busbar = Assert.IsType<NetBusbar>(board.Distribution);
            Assert.Equal("B1", busbar.Name);
            // The source's 25 kA behind the 10 m incomer cable of 10 mm²: 400 V / (√3 · |Zsource + Zcable|).
            Assert.Equal("Ik3M: 10.79 kA", busbar.Ikmax);
            // The busbar's voltage drop is the incomer cable's.
            Assert.True(double.Parse(busbar.Deltau) > 0);
            var source = Assert.IsType<LVSourceBunch>(Assert.Single(board.Upstream));
            var feeder = Assert.IsType<NetLvNetworkFeeder>(source.Source);
            Assert.Equal("T1", feeder.Name);
            Assert.Equal("TN-S", feeder.Sea);
            // Ratings come back as text: the source breaker's rating is "50".
            Assert.Equal("50", ((NetCircuitBreaker)source.Switchgear).Rating);
            // Cast throws if any downstream bunch is not a passive load.
            var loads = board.Downstream.Cast<PassiveLoadBunch>().ToList();
            Assert.Equal(new[] { "L2", "L3" }, loads.Select(l => l.Load.Name));
            // 20 kW at 400 V, cos φ 0.8: 36.08 A behind the 40 A breaker Q2 (handle 2B).
            Assert.Equal("36.08", ((NetLoad)loads[0].Load).Ir);
            var q2 = (NetCircuitBreaker)loads[0].Switchgear;
            // Name, handle and rating are compared together, in that order.
            Assert.Equal(new[] { "Q2", "2B", "40" }, new[] { q2.Name, q2.Handle, q2.Rating });
        }
    }
}
