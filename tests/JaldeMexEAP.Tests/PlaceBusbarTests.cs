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
        // A block with three terminals (point entities): the middle and both ends of a busbar; annotation blocks carry no geometry.
        private static void DefineBlock(Database db, Transaction tr, string name, bool terminals)
        {
            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
            var btr = new BlockTableRecord { Name = name };
            bt.Add(btr);
            tr.AddNewlyCreatedDBObject(btr, true);
            if (!terminals) return;
            foreach (var pt in new[] { new Point3d(0, 0, 0), new Point3d(-20, 0, 0), new Point3d(20, 0, 0) })
            {
                var node = new DBPoint(pt);
                btr.AppendEntity(node);
                tr.AddNewlyCreatedDBObject(node, true);
            }
        }

        [Fact]
        public void GeneratingABusbarPlacesItsBlockWithItsTerminalsAtTheDropPoint()
        {
            // The project's diagram drawing holds the block library; opening the project (as
            // _ECODIALPROJECT does) makes it the active drawing and the bunches take its defaults.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            System.IO.Directory.CreateDirectory(folder);
            var library = new Database(true, true);
            using (Transaction tr = library.TransactionManager.StartTransaction())
            {
                DefineBlock(library, tr, "SLDBlocks", false);
                DefineBlock(library, tr, "NetBusbar", true);
                DefineBlock(library, tr, "NetBusbarAtt", false);
                tr.Commit();
            }
            library.SaveAs(System.IO.Path.Combine(folder, "PSLD.dwg"), DwgVersion.Current);
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = new ProjectParameters { CablesParameters = new CablesParameters() } }, false);
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            var busbar = new BusbarDistributionBunch();
            busbar.SetOrigin(new Point3d(100, 200, 0));

            var components = new SLDGenerator(db).Generate(busbar, false);

            var placed = Assert.Single(components);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var block = (BlockReference)tr.GetObject(placed.ComponentId.Value, OpenMode.ForRead);
                Assert.Equal("NetBusbar", block.Name);
                Assert.Contains(placed.ComponentId.Value, ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>());
            }
            // The busbar's terminals, read from its block, stand where the bunch was dropped.
            var terminals = Utils.Instance.Dwg.GetTerminals(db, placed.ComponentId.Value);
            Assert.Equal(new[] { new Point3d(100, 200, 0), new Point3d(80, 200, 0), new Point3d(120, 200, 0) }, terminals.Cast<Point3d>().ToArray());
        }
    }
}
