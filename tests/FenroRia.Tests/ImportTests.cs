/*
 * Checks the import of an IFC file into Revit elements. IFCParseManager turns the file into a
 * RevitDocument plus a group listing by discipline, system type and system, and RevitCreateManager
 * then creates the pipes, ducts, fitting and insulation in a document. All parses use one shipped
 * configuration file, and Mm converts millimetres to Revit's feet. Other tests feed a zipped copy,
 * a file with another extension, and a file with an entity the parser does not know.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using FenroRia;
using LannoTro;
using ObriLia;
using Xunit;

// Revit calls its add-ins on one thread; the tests drive the same API one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenroRia.Tests
{
    /// <summary>
    /// The import of Data/two-systems.ifc (a cold-water pipe run of two pipes and an elbow, system CW-01, and a
    /// supply-air run of two rectangular ducts, system SA-01; millimetres) with the mapping shipped in Config/.
    /// </summary>
    public class ImportTests
    {
        /// <summary>
        /// Revit's internal length unit is the foot (304.8 mm), so 2000 * Mm is about 6.5617 ft and
        /// 25 * Mm is about 0.0820 ft.
        /// </summary>
        private const double Mm = 1.0 / 304.8;
        private static readonly string Dir = Path.GetDirectoryName(typeof(ImportTests).Assembly.Location);
        private static readonly string IfcFile = Path.Combine(Dir, "Data", "two-systems.ifc");

        private static RevitDocument Parse(string file, out IFCFileGroup group)
        {
            using (var parser = new IFCParseManager(file))
            {
                // The group is read while the parser is still open, before the using block
                // disposes it.
                RevitDocument converted = parser.ParseIFCFile(IFCConfiguratonConfig.Deserialize(Path.Combine(Dir, "Config", "IFCConfiguration.xml")));
                group = parser.GetIFCFileGroup();
                return converted;
            }
        }

        [Fact]
        public void ParseListsTheFileGroupByDisciplineAndSystem()
        {
            RevitDocument converted = Parse(IfcFile, out IFCFileGroup group);

            // Groups are keyed first by system type name, then by system name. IdList holds the
            // entity numbers of the two pipes and the elbow between them.
            IFCFileSingeGroup water = group.PipeDataGroups["Domestic Cold Water"]["CW-01"];
            Assert.Equal(new[] { 116, 129, 144 }, water.IdList);
            Assert.Equal(new[] { "Copper" }, water.ElementTypes[RevitMEPShape.Shape_Circular]);
            Assert.Equal(new[] { "Mineral wool" }, water.InsulationTypes);
            Assert.Equal(new[] { EnumRevitCategory.Pipe, EnumRevitCategory.PipeFitting }, water.RevitCatToCollections.Keys.OrderBy(k => k).ToArray());
            IFCFileSingeGroup air = group.HVACDataGroups["Supply Air"]["SA-01"];
            Assert.Equal(new[] { 159, 174 }, air.IdList);
            Assert.Equal(new[] { "Rectangular duct" }, air.ElementTypes[RevitMEPShape.Shape_Rectangular]);
            Assert.Empty(group.EletricalDataGroups);

            // The second pipe is placed along +Y from (2000, 50, 3000) mm; its ports give its ends.
            RevitMEPSegment pipe2 = converted.MEPSegments[EnumRevitCategory.Pipe][144];
            // Both end coordinates come out at 2000 mm: X stays at the placement's 2000, and Y
            // runs from 50 up to 2000. Width carries the 25 mm diameter.
            Assert.Equal(2000 * Mm, pipe2.EndPoint.X, 9);
            Assert.Equal(2000 * Mm, pipe2.EndPoint.Y, 9);
            Assert.Equal(25 * Mm, pipe2.Width, 9);
            RevitFamilyInstance elbow = converted.MEPFamilyInstances[EnumRevitCategory.PipeFitting][129];
            // The elbow records the two pipes it joins by their entity numbers, with one size per
            // connection.
            Assert.Equal(new[] { 116, 144 }, elbow.ConnectedElements.Keys.OrderBy(k => k).ToArray());
            Assert.Equal(new[] { 25 * Mm, 25 * Mm }, elbow.SizeList);
        }

        [Fact]
        public void CreatesSegmentsThenTheConnectedElbowAndInsulation()
        {
            RevitDocument converted = Parse(IfcFile, out _);
            // Passing true lets Activator use Application's non-public constructor.
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            string model = Path.GetTempFileName();
            // Each model line gives an element id, a class and its attributes. Together they
            // define one level plus the system, pipe, duct and insulation types the import refers
            // to.
            File.WriteAllLines(model, new[]
            {
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "10 PipingSystemType name=\"Domestic Cold Water\"",
                "11 PipeType name=Copper",
                "12 MechanicalSystemType name=\"Supply Air\"",
                "13 DuctType name=\"Rectangular duct\" shape=Rectangular",
                "14 PipeInsulationType name=\"Mineral wool\"",
            });
            Document doc = RevitHost.ModelFile.Load(application, model);
            // The map ties the names in the IFC file to the model's type ids 10 to 13. A duct type
            // is looked up by shape first, then by name.
            var map = new RevitIdMap();
            map.PipeSystemTypeMap["Domestic Cold Water"] = 10;
            map.PipeTypeMap["Copper"] = 11;
            map.DuctSystemTypeMap["Supply Air"] = 12;
            map.DuctTypeMap[RevitMEPShape.Shape_Rectangular] = new System.Collections.Generic.Dictionary<string, int> { { "Rectangular duct", 13 } };

            // After creation the converted elements carry their new Revit ids, which is how the
            // elbow's fitting is found below.
            new RevitCreateManager().CreateRevitElements(doc, converted, map, null);

            var pipes = new FilteredElementCollector(doc).OfClass(typeof(Pipe)).Cast<Pipe>().ToList();
            Assert.Equal(2, pipes.Count);
            Assert.All(pipes, p => Assert.Equal(25 * Mm, p.Diameter, 9));
            Assert.All(pipes, p => Assert.Equal(10, p.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM)?.AsElementId().IntegerValue));
            Assert.Equal(2, new FilteredElementCollector(doc).OfClass(typeof(Duct)).GetElementCount());
            Assert.All(new FilteredElementCollector(doc).OfClass(typeof(Duct)), d => Assert.Equal(12, d.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM)?.AsElementId().IntegerValue));
            Assert.Equal(400 * Mm, new FilteredElementCollector(doc).OfClass(typeof(Duct)).First().get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).AsDouble(), 9);
            RevitFamilyInstance elbow = converted.MEPFamilyInstances[EnumRevitCategory.PipeFitting][129];
            var fitting = (FamilyInstance)doc.GetElement(new ElementId(elbow.RevitId));
            Assert.Equal(pipes.Select(p => p.Id.IntegerValue).OrderBy(i => i), RevAPIUtils.GetConnectedElements(fitting).Keys.OrderBy(i => i));
            var insulation = new FilteredElementCollector(doc).OfClass(typeof(PipeInsulation)).Cast<PipeInsulation>().ToList();
            Assert.Equal(2, insulation.Count);
            // Insulation is expected on both pipes at 20 mm, though the map gives no insulation
            // type id.
            Assert.All(insulation, i => Assert.Equal(20 * Mm, i.Thickness, 9));
        }

        [Fact]
        public void AZippedFileParsesAsItsIfcAndAnotherKindOfFileGivesNothing()
        {
            string zipped = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ifczip");
            using (var zip = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(zipped))
            {
                zip.BeginUpdate();
                zip.Add(IfcFile, "two-systems.ifc");
                zip.CommitUpdate();
            }

            // Four segments means the two pipes and the two ducts, read from the .ifc inside the
            // zip.
            Assert.Equal(4, Parse(zipped, out IFCFileGroup group).MEPSegments.Values.Sum(s => s.Count));
            Assert.Equal(new[] { 159, 174 }, group.HVACDataGroups["Supply Air"]["SA-01"].IdList);
            string other = Path.ChangeExtension(zipped, ".txt");
            File.Copy(IfcFile, other);
            // The same IFC text under a .txt extension gives null, so the parser goes by the
            // extension and not by the content.
            Assert.Null(Parse(other, out _));
        }

        [Fact]
        public void AnUnknownEntitySkipsAndTheRestImports()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ifc");
            // Inserts an unknown entity, its placement, and a group assignment that puts it in
            // system CW-01, all before the end of the data section. The text match needs the
            // file's lines to end in a bare line feed.
            string text = File.ReadAllText(IfcFile).Replace("ENDSEC;\nEND-ISO",
                "#900=IFCACMEWIDGET('W000000000000000000099',$,'Widget',$,$,#901,$,(1.5,'x'),.ON.);\n#901=IFCLOCALPLACEMENT(#106,#105);\n" +
                "#902=IFCRELASSIGNSTOGROUP('G000000000000000000099',$,$,$,(#900),$,#" + "{CW});\nENDSEC;\nEND-ISO");
            // The entity number of the line naming CW-01 is the part before the = sign, without
            // its #.
            string cw = File.ReadAllLines(IfcFile).First(l => l.Contains("'CW-01'")).Split('=')[0].TrimStart('#');
            File.WriteAllText(file, text.Replace("{CW}", cw));

            RevitDocument converted = Parse(file, out IFCFileGroup group);

            // The unknown entity stays out of the group's IdList and creates no family instance,
            // while the four known segments still import.
            Assert.Equal(new[] { 116, 129, 144 }, group.PipeDataGroups["Domestic Cold Water"]["CW-01"].IdList);
            Assert.Equal(4, converted.MEPSegments.Values.Sum(s => s.Count));
            Assert.DoesNotContain(converted.MEPFamilyInstances.Values, f => f.ContainsKey(900));
        }
    }
}
