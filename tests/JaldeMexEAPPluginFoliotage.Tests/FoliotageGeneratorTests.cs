/*
 * Draws neutral-file XML into the drawing opened through AcadStandIn.Host and reads back what
 * FoliotageGenerator placed there. Drawn collects every block reference of the current space by
 * name, and each attribute's text under "block.TAG", so a test can check both the values written
 * and where the blocks sit on the page. The XML comes either from SmallNeutralFile, edited through
 * a callback, or from a full calculation written to a temp file. Each test opens its drawing
 * before calling Build, which receives only the XML, and Drawn then reads that same document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Foliotage;
using Xunit;

namespace JaldeMexEAPPluginFoliotage.Tests
{
    public class FoliotageGeneratorTests
    {
        /// <summary>The block references of the active drawing's current space by name, and their attributes' text by "block.TAG".</summary>
        private static Dictionary<string, string> Drawn(Document doc, Dictionary<string, List<BlockReference>> blocks)
        {
            var text = new Dictionary<string, string>();
            // The transaction is only read from and is disposed without a commit, which leaves the
            // drawing unchanged.
            using (Transaction tr = doc.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead);
                // Entities other than block references, such as lines, are skipped.
                foreach (BlockReference block in space.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>())
                {
                    if (!blocks.ContainsKey(block.Name)) blocks[block.Name] = new List<BlockReference>();
                    blocks[block.Name].Add(block);
                    foreach (ObjectId id in block.AttributeCollection)
                    {
                        var attribute = (AttributeReference)tr.GetObject(id, OpenMode.ForRead);
                        // When several references share a name, a later one overwrites the earlier
                        // one's text, while the list keeps every reference.
                        text[block.Name + "." + attribute.Tag] = attribute.TextString;
                    }
                }
            }
            return text;
        }

        [Fact]
        public void BuildDrawsEachComponentAsABlockWithItsCalculatedValues()
        {
            Document doc = AcadStandIn.Host.OpenDrawing(null);

            new FoliotageGenerator().Build(SmallNeutralFile.Xml());

            var all = new Dictionary<string, List<BlockReference>>();
            var text = Drawn(doc, all);
            // Positions are compared using the first reference of each name.
            var blocks = all.ToDictionary(b => b.Key, b => b.Value[0]);
            Assert.Equal("Tiny", text["PROJECT_INFO.NAME"]);
            Assert.Equal("B", text["PROJECT_INFO.REVISION"]);
            // The page's title block takes the project's name and revision.
            Assert.Equal("Tiny", text["CARTRIDGE.PROJECT"]);
            Assert.Equal("B", text["CARTRIDGE.REV"]);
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
        public void BuildOnACalculatedNeutralFileDrawsTheTitleBlockAndEachComponent()
        {
            // The calculation engine (063 over the kernel stand-in) writes the neutral file, as the plug-in's calculation does.
            var factory = new FunctionalBunchFactory();
            var source = (SourceBunch)factory.Create(new List<NetComponent> { new NetLvNetworkFeeder { Name = "T1", Vr = "400", Ik3max = "25000" }, new NetCable { Name = "C1", Length = "10" }, new NetCircuitBreaker { Name = "Q1", Handle = "1A" } });
            var load = (LoadBunch)factory.Create(new List<NetComponent> { new NetCircuitBreaker { Name = "Q2", Handle = "2B" }, new NetCable { Name = "C2", Length = "30" }, new NetLoad { Name = "L2", Pr = "20000", CosPhiRated = "0.8" } });
            var project = new ElectricalProject(new ModelDataInfo { Source = source, Distribution = factory.Create(new NetBusbar { Name = "B1", Ks = "1" }), Loads = new List<LoadBunch> { load } });
            // Language and Settings are set before the calculation. The test later sees
            // ProjectName "Works" come back on the title block, both as the project and as
            // "Works.dwg".
            project.Language = new System.Globalization.CultureInfo("en-GB");
            project.Settings = new ProjectSettings { ProjectName = "Works" };
            // A random folder name makes the path unique. The folder is created first because
            // Calculate writes the file into it.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "NeutralFile.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Drawing only goes ahead once the calculation reports success, so a failed
            // calculation shows up here rather than as missing blocks.
            Assert.True(new EcodialCalculationEngine.CalculationEngine().Calculate(project, path).IsCalculationSuccess);
            Document doc = AcadStandIn.Host.OpenDrawing(null);

            new FoliotageGenerator().Build(File.ReadAllText(path));

            var blocks = new Dictionary<string, List<BlockReference>>();
            var text = Drawn(doc, blocks);
            // The title block of the page, under the network.
            Assert.Equal("1", text["CARTRIDGE.PAGE"]);
            Assert.Equal("2", text["CARTRIDGE.NEXT_PAGE"]);
            // It names the calculated project and its drawing.
            Assert.Equal("Works", text["CARTRIDGE.PROJECT"]);
            Assert.Equal("Works.dwg", text["CARTRIDGE.FILE"]);
            Assert.True(blocks["CARTRIDGE"][0].Position.Y < blocks["Load"][0].Position.Y);
            // Each component: source, incomer breaker and cable above the busbar, feeder breaker, cable and load below it.
            Assert.Equal("T1", text["LVSource.NAME"]);
            Assert.Equal("Q1", text["High_CircuitBreaker.NAME"]);
            Assert.Equal("C1", text["High_Cable_3PN.NAME"]);
            Assert.Equal("B1", text["Switchboard_small_start.NAME"]);
            Assert.Equal("Q2", text["Low_CircuitBreaker.NAME"]);
            // The feeder breaker shows "40" as its IN, a value taken from the calculated file,
            // since Q2 was built without a rating.
            Assert.Equal("40", text["Low_CircuitBreaker.IN"]);
            Assert.Equal("C2", text["Low_Cable_3PN.NAME"]);
            Assert.Equal("L2", text["Load.NAME"]);
        }

        [Fact]
        public void BuildNamesTheContractorWhoseCompanyIsNotGiven()
        {
            Document doc = AcadStandIn.Host.OpenDrawing(null);

            // The callback edits the project model before it is turned into XML. Here it adds a
            // contractor that points by id to a contact.
            new FoliotageGenerator().Build(SmallNeutralFile.Xml(project =>
            {
                project.Description.Contractor = new JaldeMex.EAP.NeutralFileModel.XSD.EntityReference { id = "A1" };
                project.Contacts.Add(new JaldeMex.EAP.NeutralFileModel.XSD.Person { id = "A1", FirstName = "Ann", LastName = "Lee" });
            }));

            var text = Drawn(doc, new Dictionary<string, List<BlockReference>>());
            // The contact has only a first and a last name, and the author field shows them joined
            // by a space.
            Assert.Equal("Ann Lee", text["PROJECT_INFO.AUTHOR_NAME"]);
            Assert.Equal("L1", text["Load.NAME"]);
        }

        [Fact]
        public void BuildRejectsAFileThatIsNoNeutralFile()
        {
            AcadStandIn.Host.OpenDrawing(null);
            // A bare Project element with none of the neutral-file content makes Build throw an
            // ApplicationException.
            Assert.Throws<System.ApplicationException>(() => new FoliotageGenerator().Build("<Project/>"));
        }
    }
}
