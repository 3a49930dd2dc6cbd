/*
 * Runs CalculationEngine on a small three-phase project and reads the chosen products back from
 * the neutral file it writes. TinyProject gives a 400 V, 25 kA feeder behind breaker Q1, a busbar,
 * and two loads behind breakers Q2 and Q3; the load powers are parameters so a test can pass
 * another. NeutralFile, Product and Function find items in that file by the name before the | of
 * their functional name. Other tests lock a breaker choice, overload a load, and remove all loads.
 */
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
    public class CalculationTests
    {
        /// <summary>A 400 V feeder (25 kA) on a busbar with two three-phase loads behind breaker and cable.</summary>
        internal static ElectricalProject TinyProject(string loadPower = "20000", string secondPower = "7500")
        {
            var factory = new FunctionalBunchFactory();
            // Each Handle reappears in defects and after the | of the device's functional name, as
            // in Q2|2B.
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
            var file = NeutralFile(path);
            // 20 kW at 400 V, cos φ 0.8: Ib = 36.1 A, so a 40 A breaker and a 6 mm² cable (41 A).
            Assert.Equal(40, Product<NF.ProductPackProductCircuitBreaker>(file, "Q2").CircuitBreaker.Rating);
            Assert.Equal(6, Product<NF.ProductPackProductCable>(file, "C2").Cable.Phase.ConductorCrossSection);
            // Its voltage drop adds to the incomer cable's.
            var c2 = Function(file, "C2").ExploitationModes.Properties[0];
            // Both drops are read from the first exploitation mode for three phases; the cumulated
            // one also counts C1 upstream.
            Assert.True(c2.CumulatedVoltageDrop.ThreePhases > c2.InnerVoltageDrop.ThreePhases);
            // The incomer carries both loads: 36.1 A + 12.0 A = 48.1 A, so 50 A.
            Assert.Equal(50, Product<NF.ProductPackProductCircuitBreaker>(file, "Q1").CircuitBreaker.Rating);
        }

        internal static NF.ElectricalProject NeutralFile(string path)
        {
            return NF.ElectricalProject.Deserialize(File.ReadAllText(path));
        }

        /// <summary>The product chosen for the device named name (its functional name is "name|handle").</summary>
        internal static T Product<T>(NF.ElectricalProject file, string name)
        {
            var device = file.Network.Devices.Device.Single(d => d.FunctionalName.StartsWith(name + "|"));
            // A pack is chosen when any of its instances matches the device, unlike the
            // first-instance match elsewhere. It must hold exactly one item of type T.
            return file.Products.ProductList1.Pack.Single(p => p.Instances.Instance.Any(i => i.id == device.ProductInstance)).Product.Items.OfType<T>().Single();
        }

        private static NF.ElectricalFunction Function(NF.ElectricalProject file, string name)
        {
            var component = file.Network.Components.Component.Single(c => c.FunctionalName.StartsWith(name + "|"));
            // The function is the one whose component list contains the component's id, and Single
            // throws if none or several do.
            return file.Network.Functions.Function.Single(f => f.Components.Contains(component.id));
        }
    
        [Fact]
        public void ALockedBreakerChoiceIsKeptByTheSizing()
        {
            var path = Path.Combine(Path.GetTempPath(), "jaldemex-locked", "NeutralFile.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var project = TinyProject();
            // Networks[0].Downstream[0] is the first load bunch, L2's, so this breaker is Q2. Its
            // settings are all given as strings, as the components take them.
            var q2 = (NetCircuitBreaker)((LoadBunch)project.Networks[0].Downstream[0]).Components.First(c => c is NetCircuitBreaker);
            q2.IsSolutionLocked = "True";
            q2.Type = "Industrial";
            q2.Range = "MouldedRange";
            q2.BreakerDesignation = "MF36";
            // A 100 A rating is well above the 40 A the sizing picks for this load, so finding 100
            // shows the lock was kept.
            q2.Rating = "100";
            q2.Pole = "4P4d";
            q2.Curve = "TM";
            q2.TripUnitRating = "100";

            Assert.True(new CalculationEngine().Calculate(project, path).IsCalculationSuccess);

            var chosen = Product<NF.ProductPackProductCircuitBreaker>(NeutralFile(path), "Q2");
            Assert.Equal(new object[] { "MouldedRange", "MF36", "TM", 100.0 },
                new object[] { chosen.CircuitBreaker.RangeDisplayName, chosen.CircuitBreaker.DesignationDisplayName, chosen.TripUnit.DesignationDisplayName, chosen.CircuitBreaker.Rating });
        }

        [Fact]
        public void ALoadNoBreakerCanCarryGivesErrorDefectsNamedAfterItsComponent()
        {
            // This folder is never created, and the test expects no neutral file at the path when
            // the calculation fails.
            var path = Path.Combine(Path.GetTempPath(), "jaldemex-defect", "NeutralFile.xml");

            // 2 MW at 400 V is about 3.6 kA, beyond the largest breaker of the catalogue.
            var result = new CalculationEngine().Calculate(TinyProject("2000000"), path);

            Assert.False(result.IsCalculationSuccess);
            // Single also requires exactly one such error for Q2.
            var defect = result.DefectList.Single(d => d.Component == "Q2" && d.Criticality == CriticalityEnumeration.Error);
            Assert.Equal("2B", defect.Handle);
            Assert.Equal(TypeEnumeration.Network, defect.Type);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void AProjectWithoutLoadIsRefused()
        {
            var project = TinyProject();
            // Clearing Downstream removes both load bunches while the feeder and busbar stay.
            project.Networks[0].Downstream.Clear();

            var error = Assert.Throws<JaldeMex.EAP.Common.GenericException>(() => new CalculationEngine().Calculate(project, Path.GetTempFileName()));
            Assert.Equal("No load block to calculate", error.Message);
        }
    }
}
