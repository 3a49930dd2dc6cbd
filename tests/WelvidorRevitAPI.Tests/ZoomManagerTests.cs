/*
 * Tests ZoomManager on a document whose active view already shows the target element. A subclass
 * records whether the view-choosing UI was asked for and turns the progress hooks into no-ops.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.View;
using Xunit;

namespace WelvidorRevitAPI.Tests
{
    public class ZoomManagerTests
    {
        private class TestZoomManager : ZoomManager
        {
            public bool AskedUser;
            public TestZoomManager(UIDocument uiDoc) : base(uiDoc) { }
            /// <summary>
            /// This override declines by returning false with no filtered views, and it sets
            /// AskedUser so the test can see whether the manager fell back to asking.
            /// </summary>
            protected override bool ShowUI(List<Autodesk.Revit.DB.View> allowedViews, List<Autodesk.Revit.DB.View> templateViews, out FilteredViewData filteredViews)
            {
                AskedUser = true;
                filteredViews = null;
                return false;
            }
            protected override void StartProgress() { }
            protected override void StopProgress() { }
        }

        [Fact]
        public void Elements_in_the_active_view_are_zoomed_and_selected_there()
        {
            // Element 20 is an air terminal on level 1, and the active view is that level's plan.
            var doc = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "20 FamilyInstance name=\"Air terminal\" category=OST_DuctTerminal level=1 point=16,0,9");
            var uiDoc = new UIDocument(doc);
            var zoom = new TestZoomManager(uiDoc);

            // Zooming succeeds without asking the user, and element 20 becomes the document's
            // whole selection.
            Assert.True(zoom.ZoomToElements(new List<ElementId> { new ElementId(20) }, true));
            Assert.False(zoom.AskedUser);
            Assert.Equal(new[] { 20L }, uiDoc.Selection.GetElementIds().Select(id => id.Value));
        }
    }
}
