using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Modify;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class RunBValidationTests
    {
        /// <summary>
        /// The segment tools' pick filter with only pipes asked for refuses the duct picked first
        /// and takes the pipe.
        /// </summary>
        [Fact]
        public void SegmentPickRefusesADuctWhenOnlyPipesAreAskedFor()
        {
            var document = AddIn.Load("b-segments.txt");
            var filter = new SelectionFilter(document, false);
            filter.AddElementValidation(new SegmentCategoryFileterFilterValidation(false, true, false, false));
            Assert.False(filter.AllowElement(document.GetElement(new ElementId(40L))));

            RunBHost.Pick(40, 41);
            var picked = new UIDocument(document).Selection.PickObject(ObjectType.Element, filter);
            Assert.Equal(41L, picked.ElementId.Value);
        }
    }
}
