using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EcodialCalculationEngine;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xunit;

namespace JaldeMex.Tests
{
    public class CalculationTests
    {
        /// <summary>A 400 V feeder (25 kA) on a busbar with two three-phase loads behind breaker and cable.</summary>
        internal static ElectricalProject TinyProject(string loadPower = "20000", string secondPower = "7500")
        {
            var factory = new FunctionalBunchFactory();
            var source = (SourceBunch)factory.Create(new List<NetComponent> { new NetLvNetworkFeeder { Name = "T1", Vr = "400", Ik3max = "25000" }, new NetCable { Name = "C1", Length = "10" }, new NetCircuitBreaker { Name = "Q1", Handle = "1A" } });
            DistributionBunch board = factory.Create(new NetBusbar { Name = "B1", Ks = "1" });
            var first = (LoadBunch)factory.Create(new List<NetComponent> { new NetCircuitBreaker { Name = "Q2", Handle = "2B" }, new NetCable { Name = "C2", Length = "30" }, new NetLoad { Name = "L2", Pr = loadPower, CosPhiRated = "0.8" } });
            var second = (LoadBunch)factory.Create(new List<NetComponent> { new NetCircuitBreaker { Name = "Q3", Handle = "3C" }, new NetCable { Name = "C3", Length = "20" }, new NetLoad { Name = "L3", Pr = secondPower, CosPhiRated = "0.9" } });
            var project = new ElectricalProject(new ModelDataInfo { Source = source, Distribution = board, Loads = new List<LoadBunch> { first, second } });
            project.Language = new CultureInfo("en-GB");
            project.Settings = new ProjectSettings { ProjectName = "Tiny" };
            return project;
        }

        [Fact]
        public void CalculateSizesBreakersAndCablesAndWritesTheNeutralFile()
        {
            var path = Path.Combine(Path.GetTempPath(), "jaldemex-calc", "NeutralFile.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            var result = new CalculationEngine().Calculate(TinyProject(), path);

            Assert.True(result.IsCalculationSuccess, string.Join("; ", result.DefectList.Select(d => d.Message)));
            var components = XDocument.Load(path).Descendants("Component").ToList();
            // 20 kW at 400 V, cos φ 0.8: Ib = 36.1 A, so a 40 A breaker and a 6 mm² cable (41 A).
            var q2 = components.Single(c => ((string)c.Attribute("Name")).StartsWith("Q2|"));
            Assert.Equal("40", (string)q2.Element("Results").Attribute("In"));
            var c2 = components.Single(c => ((string)c.Attribute("Name")).StartsWith("C2|"));
            Assert.Equal("6", (string)c2.Element("Results").Attribute("Csa"));
            // Its voltage drop adds to the incomer cable's.
            Assert.True((double)c2.Element("Results").Attribute("CumulatedDeltaU") > (double)c2.Element("Results").Attribute("DeltaU"));
            // The incomer carries both loads: 36.1 A + 12.0 A = 48.1 A, so 50 A.
            var q1 = components.Single(c => ((string)c.Attribute("Name")).StartsWith("Q1|"));
            Assert.Equal("50", (string)q1.Element("Results").Attribute("In"));
        }
    
        [Fact]
        public void ALockedBreakerChoiceIsKeptByTheSizing()
        {
            var path = Path.Combine(Path.GetTempPath(), "jaldemex-locked", "NeutralFile.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var project = TinyProject();
            var q2 = (NetCircuitBreaker)((LoadBunch)project.Networks[0].Downstream[0]).Components.First(c => c is NetCircuitBreaker);
            q2.IsSolutionLocked = "True";
            q2.Type = "Industrial";
            q2.Range = "MouldedRange";
            q2.BreakerDesignation = "MF36";
            q2.Rating = "100";
            q2.Pole = "4P4d";
            q2.Curve = "TM";
            q2.TripUnitRating = "100";

            Assert.True(new CalculationEngine().Calculate(project, path).IsCalculationSuccess);

            var chosen = XDocument.Load(path).Descendants("Component").Single(c => ((string)c.Attribute("Name")).StartsWith("Q2|"));
            Assert.Equal("MouldedRange - MF36 - TM - 100A", (string)chosen.Attribute("Solution"));
        }

        [Fact]
        public void ALoadNoBreakerCanCarryGivesErrorDefectsNamedAfterItsComponent()
        {
            var path = Path.Combine(Path.GetTempPath(), "jaldemex-defect", "NeutralFile.xml");

            // 2 MW at 400 V is about 3.6 kA, beyond the largest breaker of the catalogue.
            var result = new CalculationEngine().Calculate(TinyProject("2000000"), path);

            Assert.False(result.IsCalculationSuccess);
            var defect = result.DefectList.Single(d => d.Component == "Q2" && d.Criticality == CriticalityEnumeration.Error);
            Assert.Equal("2B", defect.Handle);
            Assert.Equal(TypeEnumeration.Network, defect.Type);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void AProjectWithoutLoadIsRefused()
        {
            var project = TinyProject();
            project.Networks[0].Downstream.Clear();

            var error = Assert.Throws<JaldeMex.EAP.Common.GenericException>(() => new CalculationEngine().Calculate(project, Path.GetTempFileName()));
            Assert.Equal("No load block to calculate", error.Message);
        }
    }
}
