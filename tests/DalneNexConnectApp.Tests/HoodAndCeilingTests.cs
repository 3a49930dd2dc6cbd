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
        private static readonly string[] Kitchen =
        {
            "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
            "2 ViewPlan name=\"Level 1 plan\" level=1 active",
            "3 Space name=\"Kitchen\" level=1 point=5,2,0"
        };

        [Fact]
        public void AKitchenHoodIsConvertedBehindItsProgressDialogPlacedAndUndoneWholeWhenItsFlowCannotBeSet()
        {
            var document = Model.Load(Kitchen);
            var module = new DalneNex.Connect.Revit.SymeRel.MCCApp();
            Assert.Equal(Result.Succeeded, module.InitializeOnStartup(Model.Controlled(document), false));
            var extract = new ProductData { ProductID = "HOOD-1", ClassName = "dExtractType" };
            var hood = new KitchenHood(new ProductDataSet { ProductDataList = new List<ProductData> { extract } }, new List<BelviLix.Plugins.BelviLixProjectSystem>(), "SymeRel")
            {
                ExtractAirflow = 120
            };
            var uiDocument = new UIDocument(document);

            // The family made from the product has neither an air connector nor the flow parameter:
            // after its placement at the picked point the airflow cannot be written, and the hood's
            // transaction group takes everything back.
            Model.Pick(3);
            Assert.ThrowsAny<System.Exception>(() => new ProductCreator(DalneNex.Connect.Revit.SymeRel.MCCApp.AllSettings, document.Application, uiDocument, extract).InsertHood(hood));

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
            var part = new ProductData { ProductID = "PANEL-1", ClassName = "dOtherPartType", QpdStream = new System.IO.MemoryStream(record) };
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
            Assert.Same(instance, panel.FamilyInstance);
            Assert.Equal("PANEL-1", instance.Symbol.Family.Name);
            Assert.Equal("OtherPartType", part.ClassName);
            Assert.True(new XYZ(10, 2, 2700 / 304.8).IsAlmostEqualTo(((LocationPoint)instance.Location).Point));
            Assert.Equal(-System.Math.PI / 2, ((LocationPoint)instance.Location).Rotation, 6);
        }
    }
}
