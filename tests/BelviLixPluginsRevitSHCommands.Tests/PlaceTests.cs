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
    /// <summary>A support placed from the install dialog, out of the manufacturer's product library the installer leaves.</summary>
    public class PlaceTests
    {
        /// <summary>
        /// The library of manufacturer M1 in the products folder: one single-rod hanger family (its
        /// model a 1200 mm rod, its root above the pipe inside the slab over it, pointing up) in
        /// M1.qsh, its size DN100 in M1.qpd, its preview beside them, and its Revit family file in
        /// the family folder.
        /// </summary>
        internal static void Library()
        {
            string products = Revit.Root + "/Data/Products/", rfa = Revit.Root + "/Data/Rfa3d/";
            Directory.CreateDirectory(products + "M1");
            Directory.CreateDirectory(rfa);
            byte[] model = System.Text.Encoding.ASCII.GetBytes("member 0 0 0 0 0 1200 1\nroot 0 0 1200 0 0 1\n");
            var family = new SHFamilyProperty
            {
                ID = "HG2", Code = "hg2", ManufacturerCode = "M1", SourceType = SHSourceType.SH_MAGIC_FACTORY,
                SystemType = BrabeRex.MEPSystem.Piping, SystemShapeType = MEPSystemShape.Round, SystemDirType = 0 /* horizontal, as the families code it */, InstallMode = SHInstallMode.TopMultiDirection, RodNum = 1, MEPCount = 1, LayerNum = 1, UsageFlag = SHUsageFlag.NoUsed,
                QmodelBufferfor3D = model.ToList(), QmodelBufferfor2D = model.ToList(),
            };
            using (var stream = File.Create(products + "M1.qsh"))
                new DataContractSerializer(typeof(List<SHFamilyProperty>)).WriteObject(stream, new List<SHFamilyProperty> { family });
            var sized = new SHFamily { FamilyData = new SHFamilyProperty { ID = "HG2" } };
            sized.SymbolDataList["DN100"] = new SHSymbolProperty { ID = "DN100", Name = "DN100" };
            sized.InstanceDataList["DN100"] = new SHInstanceProperty();
            using (var stream = File.Create(products + "M1.qpd"))
                new DataContractSerializer(typeof(List<SHFamily>)).WriteObject(stream, new List<SHFamily> { sized });
            File.WriteAllBytes(products + "M1/HG2.png", new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            File.WriteAllText(rfa + "HG2.rfa", "category=OST_MechanicalEquipment\n");
            // a Revit session started with the library there reads its manufacturers afresh
            SHCommonSettings.ManuCodeToManufacturerData = null;
        }

        /// <summary>The other tests' machine has no library.</summary>
        internal static void RemoveLibrary()
        {
            foreach (string file in new[] { "Products/M1.qsh", "Products/M1.qpd", "Rfa3d/HG2.rfa" })
                File.Delete(Revit.Root + "/Data/" + file);
            SHCommonSettings.ManuCodeToManufacturerData = null;
        }

        [Fact]
        public void TheHangerChosenInTheInstallDialogIsPlacedOnThePickedPipeUnderTheSlab()
        {
            using (var revit = new Revit(33))
            try
            {
                Library();
                var doc = Support.Open();
                // the document known to the add-in's support database, as its opening makes it
                new DrareRex.RevitSHInteration(null, doc).SyncSHInstanceDB();
                var output = new StringWriter();
                var console = Console.Out;
                Console.SetOut(output);
                Result result;
                try { result = revit.Execute("InstallSingleRodHanger", doc, "10", "ok"); }
                finally { Console.SetOut(console); }
                Assert.True(result == Result.Succeeded, output.ToString());
                Assert.True(output.ToString().Contains("dialog: InstallAndModifySH: OK"), output.ToString());

                // the family made from its file, with the chosen size, one instance of it on the pipe
                var placed = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
                Assert.Equal("MCSH-HG2", placed.Symbol.Family.Name);
                Assert.Equal("DN100", placed.Symbol.Name);
                XYZ at = ((LocationPoint)placed.Location).Point;
                Assert.Equal(0, at.Y, 6);
                Assert.Equal(9, at.Z, 6);
                Assert.InRange(at.X, 0, 20);
                // its data kept in the add-in's database: the rod's root 1200 mm above the pipe's axis, the rod cut short to the slab's underside (12.5 ft)
                SHInstance sh = SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode()).Values.Single();
                Assert.Equal(placed.UniqueId, sh.InstanceID);
                Assert.Equal(12.5 * 304.8 - 9 * 304.8 - 1200, sh.InstanceData.InstanceParameters["LT"], 3);
            }
            finally { RemoveLibrary(); }
        }
    }
}
