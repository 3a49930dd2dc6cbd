using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Foliotage;
using Xunit;

namespace JaldeMexEAPPluginFoliotage.Tests
{
    public class FoliotageGeneratorTests
    {
        /// <summary>Writes a block drawing (the stand-in's file form) holding one attribute definition per tag.</summary>
        private static void WriteBlock(string name, params string[] tags)
        {
            Directory.CreateDirectory(PathFinder.Instance.DwgBlocksPath);
            var db = new Database(true, true);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                for (int i = 0; i < tags.Length; i++)
                {
                    var definition = new AttributeDefinition { Tag = tags[i], TextString = "?", Position = new Point3d(0, -3 * i, 0) };
                    space.AppendEntity(definition);
                    tr.AddNewlyCreatedDBObject(definition, true);
                }
                tr.Commit();
            }
            db.SaveAs(Path.Combine(PathFinder.Instance.DwgBlocksPath, name + ".dwg"), DwgVersion.Current);
        }

        [Fact]
        public void BuildDrawsEachComponentAsABlockWithItsCalculatedValues()
        {
            WriteBlock("PROJECT_INFO", "NAME", "REVISION");
            WriteBlock("LVSource", "NAME", "SEA");
            WriteBlock("Switchboard_small_start", "NAME", "DELTAU", "IKMAX");
            WriteBlock("Load", "NAME", "IR");
            WriteBlock("Vertical_line");
            WriteBlock("Vertical_reference_down", "REFERENCE");
            Document doc = AcadStandIn.Host.OpenDrawing(null);

            new FoliotageGenerator().Build(SmallNeutralFile.Xml());

            var blocks = new Dictionary<string, BlockReference>();
            var text = new Dictionary<string, string>();
            using (Transaction tr = doc.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead);
                foreach (BlockReference block in space.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>())
                {
                    blocks[block.Name] = block;
                    foreach (ObjectId id in block.AttributeCollection)
                    {
                        var attribute = (AttributeReference)tr.GetObject(id, OpenMode.ForRead);
                        text[block.Name + "." + attribute.Tag] = attribute.TextString;
                    }
                }
            }
            Assert.Equal("Tiny", text["PROJECT_INFO.NAME"]);
            Assert.Equal("B", text["PROJECT_INFO.REVISION"]);
            Assert.Equal("S1", text["LVSource.NAME"]);
            Assert.Equal("TN-S", text["LVSource.SEA"]);
            Assert.Equal("B1", text["Switchboard_small_start.NAME"]);
            Assert.Equal("0.5", text["Switchboard_small_start.DELTAU"]);
            Assert.Equal("24", text["Switchboard_small_start.IKMAX"]);
            Assert.Equal("L1", text["Load.NAME"]);
            Assert.Equal("14.43", text["Load.IR"]);
            // The load's feeder carries a reference number to the next page.
            Assert.True(int.TryParse(text["Vertical_reference_down.REFERENCE"], out _));
            // The network runs down the page: source, then busbar, then the load.
            Assert.True(blocks["LVSource"].Position.Y > blocks["Switchboard_small_start"].Position.Y);
            Assert.True(blocks["Switchboard_small_start"].Position.Y > blocks["Load"].Position.Y);
        }

        [Fact]
        public void BuildRejectsAFileThatIsNoNeutralFile()
        {
            AcadStandIn.Host.OpenDrawing(null);
            Assert.Throws<System.ApplicationException>(() => new FoliotageGenerator().Build("<Project/>"));
        }
    }
}
