/*
 * Checks that the piping product service builds a pump family with its variant as the type and
 * places one instance at the picked point on the active plan's level, raised by the variant's
 * offset.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Pump;
using BelviLix.Plugins.Revit.Piping;
using Xunit;

namespace BelviLixPluginsRevit.Tests
{
    public class PipingTests
    {
        [Fact]
        public void APumpIsBuiltAsAFamilyAndPlacedWhereTheUserClicks()
        {
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "5 FamilyInstance name=\"Click\" category=OST_GenericModel level=1 point=10,5,0");
            var uiDocument = new UIDocument(document);
            // Picking element 5 stands for the user's click; its point 10, 5, 0 ft is where the
            // pump goes.
            Model.Pick(5);
            var variant = new PumpVariant { ID = "P-25-40", Selected = "1", Offset = 300 };
            variant.ProductCodes.Add(new ProductCode { Area = "ALL", Value = "P-25-40" });
            var pump = new Pump { ID = "P-25", Class = "pPumpType", Variants = new List<PumpVariant> { variant } };

            var service = new RevitPipingProductService(document.Application, uiDocument, pump);
            // The status text is the failure message if AddProduct returns false.
            Assert.True(service.AddProduct(out var status), status);

            // The click element itself is left out so only the new pump remains.
            var placed = Assert.Single(new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(i => i.Id.Value != 5));
            Assert.Equal(("P-25", "P-25-40"), (placed.Symbol.Family.Name, placed.Symbol.Name));
            // at the click, on the plan's level, raised by the variant's offset (300 mm)
            Assert.True(((LocationPoint)placed.Location).Point.IsAlmostEqualTo(new XYZ(10, 5, 0.984252), 1e-6));
            Assert.Equal(1L, placed.LevelId.Value);
        }
    }
}
