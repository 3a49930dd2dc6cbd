using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using Xunit;

namespace JaldeMexEAP.Tests
{
    public partial class PlaceFromRunnerTests
    {
        /// <summary>A switchboard feeding two sub-switchboards of 10 and 20 kVA (Ks 1) carries both: 30 kVA.</summary>
        [Fact]
        public void AFeederBusbarSumsEachOfTheBusbarsItFeeds()
        {
            AppDomain domain = AppDomain.CreateDomain("powersum", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(PowerSumInDomain);
            var kva = (string)domain.GetData("kva");
            AppDomain.Unload(domain);

            Assert.Equal("30", kva);
        }

        private static void PowerSumInDomain()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PSLD.dwg"), RunnerCommandLineTests.BlankDrawing);
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = new ProjectParameters { CablesParameters = new CablesParameters(), LoadParameters = new LoadParameters() } }, false);
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            SLDComponent Place(double x, string kva)
            {
                var bunch = new BusbarDistributionBunch();
                bunch.SetOrigin(new Point3d(x, 200, 0));
                var placed = new SLDGenerator(db).Generate(bunch, false).Single();
                var busbar = (NetBusbar)placed.NetComponent;
                busbar.Ks = "1";
                busbar.KVA = kva;
                busbar.KVAR = "0";
                return placed;
            }
            var feeder = Place(100, "0");
            var first = Place(200, "10");
            var second = Place(300, "20");
            // The sub-switchboards hang by their upstream (even) terminal from the feeder's outgoing (odd) ones.
            feeder.Terminals.Add(1, first);
            first.Terminals.Add(2, feeder);
            feeder.Terminals.Add(3, second);
            second.Terminals.Add(2, feeder);
            var traced = new Dictionary<DistributionComponent, List<List<SLDComponent>>>
            {
                { (DistributionComponent)feeder.NetComponent, new List<List<SLDComponent>> { new List<SLDComponent> { first }, new List<SLDComponent> { second } } }
            };
            var levels = new Dictionary<ObjectId, int> { { feeder.ComponentId.Value, 0 }, { first.ComponentId.Value, 1 }, { second.ComponentId.Value, 1 } };

            ((SLDPowerSumPropogator)feeder).PropogatePowerSumForBusbar(db, levels, traced, feeder);

            AppDomain.CurrentDomain.SetData("kva", ((NetBusbar)feeder.NetComponent).KVA);
        }
    }
}
