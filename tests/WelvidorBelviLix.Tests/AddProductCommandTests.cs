using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>Installing a product as the add-product commands do.</summary>
    public class AddProductCommandTests
    {
        /// <summary>
        /// With a circulation point selected, the command installs its product again where the user
        /// places it (here the middle of the pipe), until the user ends the placing.
        /// </summary>
        [Fact]
        public void CirculationPointInstallsTheSelectedProductWherePlaced()
        {
            var document = AddIn.Load("circulation-point.txt");
            CommandUser.ConnectDataset(document);
            var uiDocument = new UIDocument(document);
            uiDocument.Selection.SetElementIds(new List<ElementId> { new ElementId(20L) });
            CommandUser.Picks(10);

            var (result, message) = CommandUser.Run(new CExtAddCirculationPoint(), uiDocument);

            Assert.True(result == Result.Succeeded, message);
            var placed = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Id.Value != 20);
            Assert.Equal(6, placed.Symbol.Id.Value);
            Assert.True(((LocationPoint)placed.Location).Point.IsAlmostEqualTo(new XYZ(5, 0, 1)));
            Assert.Equal(1, placed.LevelId.Value);
        }

        /// <summary>Without a product selected there is nothing to install: the command ends and the model stays.</summary>
        [Fact]
        public void NothingSelectedInstallsNothing()
        {
            var document = AddIn.Load("circulation-point.txt");
            CommandUser.ConnectDataset(document);
            CommandUser.Picks();
            var (result, _) = CommandUser.Run(new CExtAddCirculationPoint(), new UIDocument(document));
            Assert.NotEqual(Result.Succeeded, result);
            Assert.Single(new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)));
        }

        /// <summary>
        /// A product added through the API with its dialog hidden and attribute XML that reads as no attribute array
        /// (a null array serialised) is refused as invalid product XML.
        /// </summary>
        [Fact]
        public void ApiProductWithoutAnAttributeArrayIsRefusedAsInvalidXml()
        {
            var (document, _) = StartedSession.LoadInFolder("bill-of-materials.txt");
            string id = "P1";
            string xml = Welvidor.RevitCommonUtils.CXmlSerializeUtils.SerializeObject<Welvidor.RevitCommonUtils.CRevDatasetAttributeItemArray>(null);

            var status = ((Welvidor.BelviLix.API.V4.IProductApi)new Welvidor.BelviLix.API.ProductApi())
                .AddProductToDataset(new System.IO.MemoryStream(), 201, "device", ref id, xml, true);

            Assert.Equal(Welvidor.BelviLix.API.V4.ApiStatusCode.InvalidXMLProductData, status);
        }
    }
}
