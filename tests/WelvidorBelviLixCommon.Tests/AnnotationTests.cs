/*
 * Draws a temporary dashed annotation line in the active plan view, then checks the detail curve,
 * its line style and its removal on Dispose.
 */
using System.Dynamic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.View;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class AnnotationTests
    {
        [Fact]
        public void A_temporary_line_is_drawn_as_a_styled_detail_line_and_removed_again()
        {
            var doc = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active");
            dynamic options = new ExpandoObject();
            options.shape = AnnotationComponentShape.LineDashed;
            var line = AnnotationFactoryLine.Instance.CreateAnnotation<LineAnnotation>(doc.ActiveView, options);

            // The second draw, only 0.0001 long, leaves the first curve in place: exactly one
            // curve of length 5 remains afterwards.
            Model.InTransaction(doc, () => { line.Draw(new XYZ(0, 0, 0), new XYZ(5, 0, 0)); line.Draw(new XYZ(0, 0, 0), new XYZ(0.0001, 0, 0)); return 0; });
            var drawn = new FilteredElementCollector(doc).OfClass(typeof(DetailCurve)).Cast<DetailCurve>().ToList();
            Assert.Single(drawn);
            Assert.Equal(5, drawn[0].GeometryCurve.Length, 6);
            var style = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Lines).SubCategories.get_Item("Magi_LineStyle1");
            Assert.Equal(255, style.LineColor.Red);

            // Disposing the annotation deletes its curve, which, like drawing, needs a
            // transaction.
            Model.InTransaction(doc, () => { line.Dispose(); return 0; });
            Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(DetailCurve)));
        }
    }
}
