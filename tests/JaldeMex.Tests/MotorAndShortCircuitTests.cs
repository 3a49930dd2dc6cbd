/*
 * Builds a small calculated network with two direct-start motors and reads the computed values
 * back from its neutral file. It checks motor currents, the sizing of their breakers and cables,
 * voltage drop, and short-circuit currents along the network. MotorBoard composes bunches from one
 * factory, calculates into a fresh temporary folder, and fails at once with the defect messages if
 * the calculation fails. Values then finds a component by the name part of its functional name and
 * returns the first exploitation mode of the function that holds it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EcodialCalculationEngine;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xunit;
using NF = JaldeMex.EAP.NeutralFileModel.XSD;

namespace JaldeMex.Tests
{
    /// <summary>Motor loads and the short-circuit currents along the network.</summary>
    public class MotorAndShortCircuitTests
    {
        /// <summary>A 400 V feeder (25 kA) on a board with a 7.5 kW motor on 40 m of cable and a 30 kW motor on 60 m.</summary>
        private static NF.ElectricalProject MotorBoard()
        {
            var factory = new FunctionalBunchFactory();
            // The source bunch is the feeder, its incomer cable and its breaker, given in that
            // order as one list.
            var source = (SourceBunch)factory.Create(new List<NetComponent> { new NetLvNetworkFeeder { Name = "T1", Vr = "400", Ik3max = "25000" }, new NetCable { Name = "C1", Length = "10" }, new NetCircuitBreaker { Name = "Q1", Handle = "1A" } });
            // A local helper gives both motors the same shape; only the suffix, the rated power in
            // watts and the cable length in metres differ.
            LoadBunch Motor(string n, string pmr, string length) => (LoadBunch)factory.Create(new List<NetComponent>
            {
                new NetCircuitBreaker { Name = "Q" + n, Handle = n }, new NetCable { Name = "C" + n, Length = length },
                new NetAsynchronousMotor { Name = "M" + n, Pmr = pmr, CosPhiRated = "0.86", StartupTypeOf = "Direct", ComponentCount = "1" },
            });
            // The project ties one source, the B1 board and the two motor loads together; language
            // and settings are set before calculating.
            var project = new ElectricalProject(new ModelDataInfo { Source = source, Distribution = factory.Create(new NetBusbar { Name = "B1", Ks = "1" }), Loads = new List<LoadBunch> { Motor("2", "7500", "40"), Motor("3", "30000", "60") } });
            project.Language = new CultureInfo("en-GB");
            project.Settings = new ProjectSettings { ProjectName = "Motors" };
            // A random folder per call keeps each calculation's neutral file apart from the
            // others.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "NeutralFile.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var result = new CalculationEngine().Calculate(project, path);
            // On failure, the assertion message lists every defect message, joined by "; ".
            Assert.True(result.IsCalculationSuccess, string.Join("; ", result.DefectList.Select(d => d.Message)));
            return CalculationTests.NeutralFile(path);
        }

        private static NF.ExploitationModeProperties Values(NF.ElectricalProject file, string name)
        {
            // A functional name is the component name followed by '|', so matching on name + "|"
            // keeps "C3" from also matching a name such as "C30". Single throws if no component
            // matches or several do.
            var component = file.Network.Components.Component.Single(c => c.FunctionalName.StartsWith(name + "|"));
            // Exactly one function must list the component id; only its first exploitation mode is
            // read.
            return file.Network.Functions.Function.Single(f => f.Components.Contains(component.id)).ExploitationModes.Properties[0];
        }

        [Fact]
        public void MotorsAreRatedFromTheirMechanicalPowerAndTheirFeedersGrowWithLoadAndLength()
        {
            var file = MotorBoard();

            // Ir = Pmr / (η · √3 · U · cos φ): 7.5 kW at an efficiency of 89.8 % gives 14.0 A, 30 kW at 92.2 % 54.6 A.
            Assert.Equal(14.0, Values(file, "M2").CurrentDemand.ThreePhases, 1);
            Assert.Equal(54.6, Values(file, "M3").CurrentDemand.ThreePhases, 1);
            // These local functions look up, by component name, the rating of the chosen breaker
            // product and the phase conductor section of the chosen cable product.
            double Rating(string n) => CalculationTests.Product<NF.ProductPackProductCircuitBreaker>(file, "Q" + n).CircuitBreaker.Rating;
            double Section(string n) => CalculationTests.Product<NF.ProductPackProductCable>(file, "C" + n).Cable.Phase.ConductorCrossSection;
            // The 30 kW motor draws about four times the current of the 7.5 kW one (54.6 A against
            // 14.0 A). Its breaker and its longer cable must therefore both come out larger.
            Assert.True(Rating("3") > Rating("2"));
            Assert.True(Section("3") > Section("2"));
            // The cumulated drop at the larger motor must be above zero and no more than 5.
            Assert.InRange(Values(file, "M3").CumulatedVoltageDrop.ThreePhases, 0.1, 5);
        }

        [Fact]
        public void ShortCircuitCurrentsFallAlongEachCable()
        {
            var file = MotorBoard();

            // The board's values are those at B1, behind the incomer cable; the feeder end is read
            // from the function of cable C3.
            var board = Values(file, "B1").ShortCircuitCurrent;
            var end = Values(file, "C3").ShortCircuitCurrent;
            // The source has its own 25 kA; behind the incomer cable it is lower, and lower again at the end of a feeder's cable.
            Assert.Equal(25000, Values(file, "T1").ShortCircuitCurrent.IK3Max, 0);
            Assert.InRange(board.IK3Max, 1000, 25000);
            Assert.InRange(end.IK3Max, 100, board.IK3Max);
            // The minimum single-phase fault at the cable end must lie between 100 A and the
            // three-phase maximum at that point.
            Assert.InRange(end.IK1Min, 100, end.IK3Max);
            // If at the cable end is expected to equal IK1Min there exactly.
            Assert.Equal(end.IK1Min, end.If);
            Assert.True(board.IK1Min > end.IK1Min);
        }
    }
}
