/*
 * Each test builds a small model with Model.Load, one element per string giving id, class, name,
 * category and "p:" parameters, then wraps elements in ElementBase and MEPPart or passes them to
 * the sprinkler and transition helpers. Reads work outside a transaction, while writes go through
 * Model.InTransaction, whose result the tests assert on. Later reads fetch the element again from
 * the document, so they show what was stored and not what a wrapper still holds.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Geometry.OperationArea;
using Welvidor.BelviLix.Common.Product;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class ElementTests
    {
        [Fact]
        public void A_part_reads_and_writes_its_product_code_through_the_element_wrapper()
        {
            var doc = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "20 FamilyInstance name=\"Damper\" category=OST_DuctAccessory level=1 point=1,2,3 p:FabricationProductCode=DA-100");
            // ElementBase is built from the document and an id, and Category64 and Id32 give the
            // category and the id back as long and int.
            var element = new ElementBase(doc, new ElementId(20));
            Assert.Equal((long)BuiltInCategory.OST_DuctAccessory, element.Category64);
            Assert.Equal(20, element.Id32);

            var part = new MEPPart(element);
            Assert.Equal("DA-100", part.ProductCode);
            Assert.Equal(MEPPartManufacturerId.MCGENERIC, part.ManufacturerId);

            part.PartNumber = "DA-200";
            // Setting PartNumber changes only the wrapper; SetPartNumberToElement must run inside
            // the transaction to reach the element, and its true result is what InTransaction
            // hands back.
            Assert.True(Model.InTransaction(doc, part.SetPartNumberToElement));
            // A fresh wrapper over the re-fetched element shows the value was written to the
            // element and not just kept in part.
            Assert.Equal("DA-200", new MEPPart(new ElementBase(doc.GetElement(new ElementId(20)))).GetPartNumberFromElement());
        }

        [Fact]
        public void A_sprinkler_gets_a_round_operation_area_from_its_flow_area()
        {
            var doc = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "5 FamilySymbol name=\"Pendent\" category=OST_Sprinklers p:SprinklerOperAreaType=R",
                "20 FamilyInstance name=\"Sprinkler\" category=OST_Sprinklers level=1 type=5 point=10,0,9 p:SprinklerOperAreaRadius=12.566370614359172");
            var sprinkler = (FamilyInstance)doc.GetElement(new ElementId(20));

            // The round type "R" is set on family symbol 5, which the instance refers to with
            // type=5; the size value sits on the instance itself.
            var arrangement = SprinklerOperAreaArrangementProvider.Default.FetchArrangement(sprinkler);

            var area = Assert.Single(arrangement.OperationAreas);
            // Expected values are millimetres while the model is in feet: point X 10 ft gives
            // origin 3048 mm, and 609.6 mm is 2 ft, the radius of a circle whose area is the
            // stored 12.566… (π·2²).
            Assert.Equal(609.6, area.Orientation.Radius, 6);
            Assert.Equal(3048, area.Orientation.Origin.X, 6);
            Assert.Equal("MC Sprinkler Operation Area", area.LineStyle.Name);
        }

        [Fact]
        public void An_element_that_is_not_in_the_document_has_the_invalid_id()
        {
            var doc = Model.Load("1 Level name=\"Level 1\" category=OST_Levels elevation=0");
            var element = new ElementBase(doc, new ElementId(20));
            // An id with no element behind it gives ElemID equal to InvalidElementId; the
            // constructor does not throw.
            Assert.Equal(ElementId.InvalidElementId, element.ElemID);
        }

        [Fact]
        public void A_transition_offset_by_whole_millimetres_reports_them_in_full()
        {
            // Round ends of 100 and 200 mm, the big one 20 mm off the small one's axis.
            var doc = Model.Load(
                "20 FamilyInstance name=\"Transition\" category=OST_DuctFitting point=0,0,0 connector=DomainHvac@0,0,0;0,0,1 connector=DomainHvac@0,0.065616797900262,1;0,0,1");
            // Connectors come in the order the model lists them: the first at the origin, the
            // second 0.0656… ft (20 mm) along Y.
            var ends = ((FamilyInstance)doc.GetElement(new ElementId(20))).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
            // Radii go in as internal feet through UnitUtils, half of each end size.
            ends[0].Radius = UnitUtils.ConvertToInternalUnits(50, UnitTypeId.Millimeters);
            ends[1].Radius = UnitUtils.ConvertToInternalUnits(100, UnitTypeId.Millimeters);

            var eccentricity = new GenericTransitionEccentricity(new MEPPart(new ElementBase(doc, new ElementId(20))));

            Assert.Equal(6, eccentricity.Alternative);
            Assert.Equal(50, eccentricity.OffsetEMM);
            Assert.Equal(70, eccentricity.OffsetHMM);
        }
    }
}
