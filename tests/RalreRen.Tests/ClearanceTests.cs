using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace RalreRen.Tests
{
    public class ClearanceTests
    {
        [Fact]
        public void TheClearanceOfASlabIsTheFreeHeightUpToTheLowestRunOverIt()
        {
            var doc = Model.Load();
            var manager = new RevitClashManager();
            string host = RevitCommon.CurrentProjectId, lower = doc.GetElement(new ElementId(40)).UniqueId, upper = doc.GetElement(new ElementId(41)).UniqueId;
            var added = new Dictionary<string, List<string>>();
            var invalid = new Dictionary<string, HashSet<string>>();
            Dictionary<string, Dictionary<string, double>> heights = null;

            manager.UpdateDatabase_ClearanceHeight(new UIDocument(doc), null, false, new Dictionary<string, List<string>>(), added,
                new Dictionary<string, List<string>>(), ref heights, invalid);
            // The supply duct's bottom: 9 ft less its 0.5 ft radius, above the slab's top at 0.
            Assert.Equal(8.5, heights[host][lower], 9);
            Assert.Equal(new[] { lower }, added[host]);
            Assert.Equal(new[] { upper }, invalid[host]);

            Model.Move(doc, 10, new XYZ(0, 0, 3));
            var changed = new Dictionary<string, List<string>>();
            manager.ClashDealRealTime_ClearanceHeight(doc, new List<ElementId>(), new List<ElementId> { new ElementId(10) }, new List<ElementId>(), false,
                changed, new Dictionary<string, List<string>>(), ref heights);
            // Now the pipe is lowest: 9 ft less its 0.25 ft radius.
            Assert.Equal(8.75, heights[host][lower], 9);
            Assert.Equal(new[] { lower }, changed[host]);
        }
    }
}
