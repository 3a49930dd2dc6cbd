/*
 * Places a hanger on two pipes from a product library written by the test. Library writes
 * manufacturer M1's files: the family list, the sized data, a preview image and a family file. The
 * test opens the support model and syncs the support database with it. It then runs
 * InstallSingleLayerHanger on pipes 10 and 11 with the dialog confirmed, and checks the placed
 * instance, its location and the stored data linking both pipes. The library and the family file
 * are removed in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BrabeRex;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    /// <summary>A support on two pipes, out of a product library that holds one for two.</summary>
    public class TwoPipeTests
    {
        /// <summary>
        /// Manufacturer M1's library with a single-layer hanger for two horizontal pipes: two rods,
        /// one layer, its model a cross bar with a root 500 mm above each end; its size DN100.
        /// </summary>
        private static void Library()
        {
            // products holds the manufacturer's files, and rfa the family file named by the family
            // ID.
            string products = Revit.Root + "/Data/Products/", rfa = Revit.Root + "/Data/Rfa3d/";
            Directory.CreateDirectory(products + "M1");
            Directory.CreateDirectory(rfa);
            // The same model text serves as both the 3D and the 2D buffer.
            byte[] model = System.Text.Encoding.ASCII.GetBytes("member -300 0 0 300 0 0 1\nroot -300 0 500 0 0 1\nroot 300 0 500 0 0 1\n");
            // RodNum 2, MEPCount 2 and LayerNum 1 describe a one-layer hanger with two rods
            // carrying two horizontal round pipes.
            var family = new SHFamilyProperty
            {
                ID = "HG3", Code = "hg3", ManufacturerCode = "M1", SourceType = SHSourceType.SH_MAGIC_FACTORY,
                SystemType = BrabeRex.MEPSystem.Piping, SystemShapeType = MEPSystemShape.Round, SystemDirType = MEPSystemDirection.Horizontal,
                InstallMode = SHInstallMode.Hanger, ConnectType = SHConnectType.eRodType, RodNum = 2, MEPCount = 2, LayerNum = 1,
                UsageFlag = SHUsageFlag.NoUsed,
                QmodelBufferfor3D = model.ToList(), QmodelBufferfor2D = model.ToList(),
            };
            // M1.qsh is the family list, serialized as a List<SHFamilyProperty> with
            // DataContractSerializer.
            using (var stream = File.Create(products + "M1.qsh"))
                new DataContractSerializer(typeof(List<SHFamilyProperty>)).WriteObject(stream, new List<SHFamilyProperty> { family });
            // The sized record is tied to the family by its ID, HG3; its symbol and instance data
            // are keyed by the size DN100.
            var sized = new SHFamily { FamilyData = new SHFamilyProperty { ID = "HG3" } };
            sized.SymbolDataList["DN100"] = new SHSymbolProperty { ID = "DN100", Name = "DN100" };
            sized.InstanceDataList["DN100"] = new SHInstanceProperty();
            using (var stream = File.Create(products + "M1.qpd"))
                new DataContractSerializer(typeof(List<SHFamily>)).WriteObject(stream, new List<SHFamily> { sized });
            File.WriteAllBytes(products + "M1/HG3.png", new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            File.WriteAllText(rfa + "HG3.rfa", "category=OST_MechanicalEquipment\n");
            // Clears the static manufacturer map, so no map built before these files were written
            // is kept.
            SHCommonSettings.ManuCodeToManufacturerData = null;
        }

        [Fact]
        public void TheHangerChosenForTwoPickedPipesIsPlacedOnBoth()
        {
            using (var revit = new Revit(33))
            try
            {
                Library();
                var doc = Support.Open();
                // Loads the supports already stored in the opened document into the database
                // before the command runs.
                new DrareRex.RevitSHInteration(null, doc).SyncSHInstanceDB();
                var output = new StringWriter();
                var console = Console.Out;
                Console.SetOut(output);
                Result result;
                try { result = revit.Execute("InstallSingleLayerHanger", doc, "10,11", "ok"); }
                finally { Console.SetOut(console); }
                Assert.True(result == Result.Succeeded, output.ToString());
                // A refused pick prints No suitable family; its absence shows that the library's
                // hanger was accepted.
                Assert.False(output.ToString().Contains("No suitable family"), output.ToString());

                // Single requires one instance placed for both pipes, not one per pipe.
                var placed = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
                // The placed family's name is the family ID with the MCSH- prefix.
                Assert.Equal("MCSH-HG3", placed.Symbol.Family.Name);
                Assert.Equal("DN100", placed.Symbol.Name);
                XYZ at = ((LocationPoint)placed.Location).Point;
                Assert.Equal(9, at.Z, 6);
                Assert.InRange(at.X, 0, 20);
                // the support's data: the two pipes it carries
                SHInstance sh = SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode()).Values.Single();
                Assert.Equal(placed.UniqueId, sh.InstanceID);
                // Both pipes' unique IDs are sorted on each side, so their order in the support's
                // list doesn't matter.
                Assert.Equal(new[] { doc.GetElement(new ElementId(10)).UniqueId, doc.GetElement(new ElementId(11)).UniqueId }.OrderBy(u => u), sh.MEPPipeNoList.Values.Select(m => m.UniqueIdentify()).OrderBy(u => u));
            }
            finally
            {
                PlaceTests.RemoveLibrary();
                // The HG3 family file written by Library is deleted as well.
                File.Delete(Revit.Root + "/Data/Rfa3d/HG3.rfa");
            }
        }
    }
}
