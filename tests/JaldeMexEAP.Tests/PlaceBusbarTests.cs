using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.SingleLineDiagram;
using Xunit;

namespace JaldeMexEAP.Tests
{
    public class PlaceBusbarTests
    {
        [Fact]
        public void GeneratingABusbarPlacesItsBlockWithItsTerminalsAtTheDropPoint()
        {
            // A new project's diagram drawing is made from the template beside the plug-in and opened
            // (as _ECODIALPROJECT does); placing a block loads the block library drawing beside the plug-in.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            System.IO.Directory.CreateDirectory(folder);
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = new ProjectParameters { CablesParameters = new CablesParameters() } }, false);
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            var busbar = new BusbarDistributionBunch();
            busbar.Distribution.Name = "B1";
            busbar.SetOrigin(new Point3d(100, 200, 0));

            var components = new SLDGenerator(db).Generate(busbar, false);

            var placed = Assert.Single(components);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var block = (BlockReference)tr.GetObject(placed.ComponentId.Value, OpenMode.ForRead);
                Assert.Equal("NetBusbar", block.Name);
                Assert.Contains(placed.ComponentId.Value, ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>());
            }
            // Its label block carries the busbar's properties as attributes.
            Assert.Equal("B1", Utils.Instance.Dwg.GetAttributes(db, placed.AttributeId.Value)["Name"]);
            // The busbar's terminals, read from its block, stand where the bunch was dropped.
            var terminals = Utils.Instance.Dwg.GetTerminals(db, placed.ComponentId.Value);
            Assert.Equal(new[] { new Point3d(100, 200, 0), new Point3d(80, 200, 0), new Point3d(120, 200, 0) }, terminals.Cast<Point3d>().ToArray());
        }

        [Fact]
        public void AGeneratorConnectedInParallelFindsNoIdenticalSourceInAnMvSourceOfMoreComponents()
        {
            // On the busbar an MV source (seven components); a generator (four) is being connected in parallel.
            var mvSource = new MVSourceBunch();
            var generator = new GeneratorSourceBunch();
            int handle = 1;
            foreach (var component in mvSource.Components.Concat(generator.Components))
                component.Handle = (handle++).ToString("X");
            var parallelTransformer = new JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.ParallelTransformer(null);

            Assert.Empty(parallelTransformer.GetIdentialBunchComponent(new System.Collections.Generic.List<SourceBunch> { mvSource }, generator));
        }
    }
}
