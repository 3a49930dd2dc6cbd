/*
 * Places a kitchen hood with a top level of 2100 mm into a model whose only level lies at
 * elevation zero, then checks the height of its insertion point. The SymeRel module is started
 * first so that its settings exist, and the hood's point is taken from the space picked by id.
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
    public class HoodTopLevelTests
    {
        [Fact]
        public void AKitchenHoodStandsAtItsTopLevelAboveItsLevel()
        {
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "3 Space name=\"Kitchen\" level=1 point=5,2,0");
            var module = new DalneNex.Connect.Revit.SymeRel.MCCApp();
            Assert.Equal(Result.Succeeded, module.InitializeOnStartup(Model.Controlled(document), false));
            var record = System.Text.Encoding.UTF8.GetBytes("[{\"ClassId\":" + MagiQpdSrv.QpdSrv.pcIdToQpdClassId(MagiQpdSrv.partClassId.dExtractType) + ",\"Id\":\"HOOD-1\",\"Attributes\":{}}]");
            var extract = new ProductData { ProductID = "HOOD-1", ClassName = "dExtractType", QpdStream = new System.IO.MemoryStream(record) };
            var hood = new KitchenHood(new ProductDataSet { ProductDataList = new List<ProductData> { extract } }, new List<BelviLix.Plugins.BelviLixProjectSystem>(), "SymeRel")
            {
                // TopLevelOfTheHood is read as millimetres above the level, as the assertion below
                // expects.
                ExtractAirflow = 120,
                TopLevelOfTheHood = 2100
            };
            Model.Pick(3);
            new ProductCreator(DalneNex.Connect.Revit.SymeRel.MCCApp.AllSettings, document.Application, new UIDocument(document), extract).InsertHood(hood);

            var instance = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            // With the level at elevation 0, the location Z converted from feet to millimetres
            // must equal the top level, 2100.
            Assert.Equal(2100, UnitUtils.ConvertFromInternalUnits(((LocationPoint)instance.Location).Point.Z, UnitTypeId.Millimeters), 6);
        }
    }
}
