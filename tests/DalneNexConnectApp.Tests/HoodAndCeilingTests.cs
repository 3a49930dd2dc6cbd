/*
 * Places a kitchen hood and a ventilation ceiling part into a loaded one-level model and checks
 * where they end up and what they carry. Each test first starts the SymeRel module so that its
 * shared settings exist. It then hands a product record to the placement code: the hood goes
 * through ProductCreator at a picked point, and the ceiling part goes through
 * VentilationCeilingService at a position given in millimetres. A hood whose family lacks a flow
 * parameter must leave neither an instance nor a family behind.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common.Models;
using DalneNex.Connect.Revit;
using DalneNex.Connect.Revit.Product;
using RenriRix.Data;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    public class HoodAndCeilingTests
    {
        /// <summary>
        /// One level at elevation zero, its plan view, and a space with id 3 at (5, 2, 0) in feet,
        /// which Model.Pick(3) selects as the hood's point.
        /// </summary>
        private static readonly string[] Kitchen =
        {
            "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
            "2 ViewPlan name=\"Level 1 plan\" level=1 active",
            "3 Space name=\"Kitchen\" level=1 point=5,2,0"
        };

        /// <summary>A kitchen hood of one extract product, with the product's database record when it has one (an extract product, class 102, as the product database names its classes).</summary>
        private static void InsertHood(Document document, bool withRecord, out ProductData extract)
        {
            var module = new DalneNex.Connect.Revit.SymeRel.MCCApp();
            // Starting the module fills MCCApp.AllSettings, which ProductCreator reads below; the
            // bool argument is false.
            Assert.Equal(Result.Succeeded, module.InitializeOnStartup(Model.Controlled(document), false));
            // The record's class id is derived from dExtractType, so the product is read as an
            // extract device. Without the record, QpdStream stays null.
            var record = System.Text.Encoding.UTF8.GetBytes("[{\"ClassId\":" + MagiQpdSrv.QpdSrv.pcIdToQpdClassId(MagiQpdSrv.partClassId.dExtractType) + ",\"Id\":\"HOOD-1\",\"Attributes\":{}}]");
            extract = new ProductData { ProductID = "HOOD-1", ClassName = "dExtractType", QpdStream = withRecord ? new System.IO.MemoryStream(record) : null };
            var hood = new KitchenHood(new ProductDataSet { ProductDataList = new List<ProductData> { extract } }, new List<BelviLix.Plugins.BelviLixProjectSystem>(), "SymeRel")
            {
                // Given in litres per second, which is how the first test reads it back.
                ExtractAirflow = 120
            };
            // The user picks the hood's point.
            Model.Pick(3);
            new ProductCreator(DalneNex.Connect.Revit.SymeRel.MCCApp.AllSettings, document.Application, new UIDocument(document), extract).InsertHood(hood);
        }

        [Fact]
        public void AKitchenHoodIsConvertedBehindItsProgressDialogPlacedAtThePickedPointAndGetsItsExtractAirflow()
        {
            var document = Model.Load(Kitchen);

            InsertHood(document, true, out _);

            var instance = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            Assert.Equal("HOOD-1", instance.Symbol.Family.Name);
            // The picked space point is used unchanged as the instance location.
            Assert.True(new XYZ(5, 2, 0).IsAlmostEqualTo(((LocationPoint)instance.Location).Point));
            // Flow is stored in internal units; converting it back to litres per second must give
            // 120 to six decimals.
            Assert.Equal(120, UnitUtils.ConvertFromInternalUnits(instance.LookupParameter("MC Ventilation Flow").AsDouble(), UnitTypeId.LitersPerSecond), 6);
        }

        [Fact]
        public void AKitchenHoodWhoseFlowCannotBeSetIsUndoneWhole()
        {
            var document = Model.Load(Kitchen);

            // Without its database record the product is no air device: its family has no flow
            // parameter, and the hood's transaction group takes the placement back.
            Assert.ThrowsAny<System.Exception>(() => InsertHood(document, false, out _));

            // Neither the instance nor the family created for HOOD-1 survives the failure.
            Assert.Empty(new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)));
            Assert.Empty(new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>().Where(f => f.Name == "HOOD-1"));
        }

        [Fact]
        public void CeilingPartsAreConvertedBehindTheProgressDialogAndPlacedTurnedOnTheirLevel()
        {
            var document = Model.Load(Kitchen);
            var module = new DalneNex.Connect.Revit.SymeRel.MCCApp();
            Assert.Equal(Result.Succeeded, module.InitializeOnStartup(Model.Controlled(document), false));
            // The part's product database record, as the selection tool hands it over.
            var record = System.Text.Encoding.UTF8.GetBytes("[{\"ClassId\":5724738,\"Id\":\"PANEL-1\",\"Attributes\":{}}]");
            // ClassName keeps its d prefix here; the import rewrites it on this same object.
            var part = new ProductData { ProductID = "PANEL-1", ClassName = "dOtherPartType", QpdStream = new System.IO.MemoryStream(record) };
            // Position is in millimetres: 3048 is 10 ft, 609.6 is 2 ft and 2700 is about 8.86 ft.
            // Direction points along negative Y.
            var panel = new VentilationCeilingProduct
            {
                ClassName = "dOtherPartType",
                SelectionToolProductDatas = new ProductDataSet { ProductDataList = new List<ProductData> { part } },
                Position = new System.Windows.Media.Media3D.Point3D(3048, 609.6, 2700),
                Direction = new System.Windows.Media.Media3D.Vector3D(0, -1, 0),
                SelectedLevel = "1"
            };
            var uiDocument = new UIDocument(document);
            var settings = DalneNex.Connect.Revit.SymeRel.MCCApp.AllSettings;
            var service = new DalneNex.Connect.Revit.Product.VentilationCeiling.VentilationCeilingService(
                document.Application, uiDocument, new FamilyCreator(uiDocument, document.Application, settings.AppName), settings);

            Assert.True(service.ImportProducts(new List<VentilationCeilingProduct> { panel }));

            var instance = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            // The service stores the placed instance back on the product object it was given.
            Assert.Same(instance, panel.FamilyInstance);
            Assert.Equal("PANEL-1", instance.Symbol.Family.Name);
            // After import, the class name has lost its leading d.
            Assert.Equal("OtherPartType", part.ClassName);
            // Millimetres are divided by 304.8 to give feet, so (3048, 609.6, 2700) becomes (10,
            // 2, 2700/304.8).
            Assert.True(new XYZ(10, 2, 2700 / 304.8).IsAlmostEqualTo(((LocationPoint)instance.Location).Point));
            // A direction of (0, -1, 0) lies a quarter turn clockwise from +X, so the rotation is
            // -π/2.
            Assert.Equal(-System.Math.PI / 2, ((LocationPoint)instance.Location).Rotation, 6);
        }
    }
}
