/*
 * Exercises GAHUUtility, GAHUDrawing and GAHUExport against Revit documents built by Model.Load
 * from one text line per element. The tests cover four things: telling air handling units from
 * other elements and picking one, placing a connection on a side of the unit and converting flows,
 * drawing the unit and its ducts into a C3dGmodel, and filling an Excel template with the unit's
 * data. The sizes 3000, 1000 and 1500 are GenericAHUData's width, depth and height when nothing
 * sets them.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using OfficeOpenXml;
using Qdraw;
using Xunit;

namespace SelvaLin.Tests
{
    public class GAHUTests
    {
        [Fact]
        public void A_mechanical_equipment_instance_holding_the_unit_data_is_a_unit_and_only_units_can_be_picked()
        {
            var doc = Model.Load(
                "10 FamilyInstance name=AHU category=OST_MechanicalEquipment",
                "11 FamilyInstance name=Fan category=OST_MechanicalEquipment",
                "12 FamilyInstance name=Box category=OST_GenericModel");
            // Element 12 gets unit data too, so the test can show that the data alone is not
            // enough.
            Model.StoreUnit(doc.GetElement(new ElementId(10)), new GenericAHUData());
            Model.StoreUnit(doc.GetElement(new ElementId(12)), new GenericAHUData());

            Assert.True(GAHUUtility.IsGAHUInstance(doc.GetElement(new ElementId(10))));
            Assert.False(GAHUUtility.IsGAHUInstance(doc.GetElement(new ElementId(11))));
            // Both the mechanical equipment category and stored unit data are needed: 11 lacks the
            // data, 12 the category.
            Assert.False(GAHUUtility.IsGAHUInstance(doc.GetElement(new ElementId(12))));

            // Picks sets the elements successive picks return in turn; PickSingleGAHU passes over
            // 11 and 12 and accepts 10.
            Model.Picks(11, 12, 10);
            Assert.Equal(10, GAHUUtility.PickSingleGAHU(new UIDocument(doc), "Pick a unit").Id.Value);
            Model.Picks(11);
            // With only a non-unit offered, the pick yields null rather than that element.
            Assert.Null(GAHUUtility.PickSingleGAHU(new UIDocument(doc), "Pick a unit"));
        }

        [Fact]
        public void A_side_cell_gives_the_duct_start_and_its_directions_and_flows_convert_from_either_unit()
        {
            XYZ start = null, heightDir = null, lengthDir = null, centre = null;
            // Arguments are side, row, column, then width 3000, depth 1000 and height 1500; the
            // four XYZ results come back through ref.
            GAHUUtility.GetGenericAHUSidePosition(AHUSideEnum.Left, 0, 0, 3000, 1000, 1500, ref start, ref heightDir, ref lengthDir, ref centre);
            // x = -1500 is half the 3000 width, the left face.
            Assert.True(start.IsAlmostEqualTo(new XYZ(-1500, 1000 / 3.0, 600)));
            Assert.True(heightDir.IsAlmostEqualTo(XYZ.BasisZ));
            // lengthDir points out of the face, which on the left is -X.
            Assert.True(lengthDir.IsAlmostEqualTo(-XYZ.BasisX));
            Assert.True(centre.IsAlmostEqualTo(new XYZ(-1500, 0, 0)));

            GAHUUtility.GetGenericAHUSidePosition(AHUSideEnum.Top, 1, 2, 3000, 1000, 1500, ref start, ref heightDir, ref lengthDir, ref centre);
            // The top face lies at z = 750, half the 1500 height, and row 1, column 2 lands at the
            // face's centre in x and y.
            Assert.True(start.IsAlmostEqualTo(new XYZ(0, 0, 750)));
            Assert.True(heightDir.IsAlmostEqualTo(XYZ.BasisY));

            double internalFlow = GAHUUtility.FlowConvertToInternalUnits(1000, FlowUnitEnum.LitersPerSecond);
            // 1000 L/s is 1 m³/s, which in Revit's internal cubic feet per second is about
            // 35.3147.
            Assert.Equal(35.3147, internalFlow, 4);
            // The same 1 m³/s read back as m³/h is 3600.
            Assert.Equal(3600, GAHUUtility.FlowConvertFromInternalUnits(internalFlow, FlowUnitEnum.CubicMetersPerHour), 6);
        }

        [Fact]
        public void The_drawing_holds_the_box_its_dimensions_and_a_duct_for_each_placed_connection()
        {
            var data = new GenericAHUData();
            // Outdoor air goes on the left face as a 400 x 300 rectangle, and supply air on the
            // top as a round duct of diameter 250.
            data.OutdoorAirConnection.AHUSide = AHUSideEnum.Left;
            data.OutdoorAirConnection.AHUSideRow = 0;
            data.OutdoorAirConnection.AHUSideColumn = 0;
            data.OutdoorAirConnection.Width = 400;
            data.OutdoorAirConnection.Height = 300;
            data.SupplyAirConnection.AHUSide = AHUSideEnum.Top;
            data.SupplyAirConnection.AHUSideRow = 1;
            data.SupplyAirConnection.AHUSideColumn = 2;
            data.SupplyAirConnection.IsRectangular = false;
            data.SupplyAirConnection.Diameter = 250;
            // With IfExhaustAir false, exactly two ducts are expected after the unit box.
            data.IfExhaustAir = false;
            var model = new C3dGmodel();

            new GAHUDrawing(data).CreateAHUGmModel(model);

            // The first item is the unit box at its default width, depth and height.
            Assert.Equal(new double[] { 3000, 1000, 1500 }, model.items[0].sizes);
            Assert.Equal(new[] { "3000", "1000", "1500" }, model.items.Where(i => i.kind == "text").Select(i => i.text));
            // Skip(1) leaves out the unit box so only duct solids are counted.
            var ducts = model.items.Skip(1).Where(i => i.kind == "box" || i.kind == "cylinder").ToList();
            Assert.Equal(2, ducts.Count);
            // The box duct is 200 long and keeps the 400 x 300 section; its point at x = -1600
            // lies 100, half that length, beyond the left face at -1500.
            Assert.Equal(new double[] { 200, 400, 300 }, ducts[0].sizes);
            Assert.Equal(-1600, ducts[0].points[0].x, 6);
            Assert.Equal("cylinder", ducts[1].kind);
            // The round duct's 125 is half its 250 diameter, with the same 200 length, and its
            // point sits on the top face at z = 750.
            Assert.Equal(new double[] { 125, 200 }, ducts[1].sizes);
            Assert.Equal(750, ducts[1].points[0].z, 6);
        }

        [Fact]
        public void The_report_fills_the_template_with_the_unit_the_project_and_the_labels()
        {
            // A unique folder keeps this run's template and output apart from other runs.
            string folder = Path.Combine(Path.GetTempPath(), "057-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string template = Path.Combine(folder, "template.xlsx");
            using (var package = new ExcelPackage())
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.Add("Content");
                // Bracketed tokens are the placeholders ExportExcel replaces; the template sheet
                // is Content, while the output is read from a sheet named Report.
                sheet.Cells["A1"].Value = "[AHUName]";
                sheet.Cells["B1"].Value = "[AHUWidth] x [AHUDepth] x [AHUHeight]";
                sheet.Cells["A2"].Value = "[OutdoorAirConnectionSize]";
                sheet.Cells["B2"].Value = "[OutdoorAirSide]";
                sheet.Cells["A3"].Value = "[ProjectName]";
                sheet.Cells["B3"].Value = "[LabelAHUSideLeft]";
                sheet.Cells["A4"].Value = "[SupplyAirFlow]";
                package.SaveAs(new FileInfo(template));
            }
            // The project name comes from the document's ProjectInfo element.
            var doc = Model.Load("1 ProjectInfo name=\"Plant room\"");
            var data = new GenericAHUData { UnitName = "AHU-1" };
            data.OutdoorAirConnection.AHUSide = AHUSideEnum.Left;
            data.OutdoorAirConnection.Width = 400;
            data.OutdoorAirConnection.Height = 300;
            // Flow is stored in internal units, so the report must show it converted back to 500.
            data.SupplyAirConnection.Flow = GAHUUtility.FlowConvertToInternalUnits(500, FlowUnitEnum.LitersPerSecond);
            // The label dictionary gives the text for a side, so both [OutdoorAirSide] for the
            // left-placed connection and [LabelAHUSideLeft] itself become "Left side".
            var labels = new System.Collections.Generic.Dictionary<string, string> { [GAHUExportLabel.LabelAHUSideLeft] = "Left side" };
            string output = Path.Combine(folder, "report.xlsx");

            // A missing template makes ExportExcel return false.
            Assert.False(new GAHUExport(new UIDocument(doc), data, labels).ExportExcel(Path.Combine(folder, "missing.xlsx"), output));
            Assert.True(new GAHUExport(new UIDocument(doc), data, labels).ExportExcel(template, output));

            using (var package = new ExcelPackage(new FileInfo(output)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets["Report"];
                Assert.Equal("AHU-1", sheet.Cells["A1"].Text);
                Assert.Equal("3000 x 1000 x 1500", sheet.Cells["B1"].Text);
                // A rectangular connection's size is written as width x height with no spaces.
                Assert.Equal("400x300", sheet.Cells["A2"].Text);
                Assert.Equal("Left side", sheet.Cells["B2"].Text);
                Assert.Equal("Plant room", sheet.Cells["A3"].Text);
                Assert.Equal("Left side", sheet.Cells["B3"].Text);
                // Parsing in the current culture matches the number format the test expects the
                // report to write.
                Assert.Equal(500, double.Parse(sheet.Cells["A4"].Text, System.Globalization.CultureInfo.CurrentCulture), 6);
            }
        }
    }
}
