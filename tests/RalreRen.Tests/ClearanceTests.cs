/*
 * Clearance height is the free height from a slab's top up to the lowest element above it. A full
 * update fills heights by project id and slab unique id, listing measured slabs as added and
 * others as invalid. Real-time updates then re-measure after moves. Grid analysis measures each
 * cell and draws text and coloured fills into a new view.
 */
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
            // 40 is the lower slab and 41 the upper one.
            string host = RevitCommon.CurrentProjectId, lower = doc.GetElement(new ElementId(40)).UniqueId, upper = doc.GetElement(new ElementId(41)).UniqueId;
            var added = new Dictionary<string, List<string>>();
            var invalid = new Dictionary<string, HashSet<string>>();
            // heights starts null and is filled by the update through the ref argument.
            Dictionary<string, Dictionary<string, double>> heights = null;

            manager.UpdateDatabase_ClearanceHeight(new UIDocument(doc), null, false, new Dictionary<string, List<string>>(), added,
                new Dictionary<string, List<string>>(), ref heights, invalid);
            // The supply duct's bottom: 9 ft less its 0.5 ft radius, above the slab's top at 0.
            Assert.Equal(8.5, heights[host][lower], 9);
            Assert.Equal(new[] { lower }, added[host]);
            // The upper slab is reported as invalid rather than listed as added.
            Assert.Equal(new[] { upper }, invalid[host]);

            // After the duct is raised 3 ft, the pipe is the lowest element over the slab.
            Model.Move(doc, 10, new XYZ(0, 0, 3));
            var changed = new Dictionary<string, List<string>>();
            // Only the moved duct is passed in; the slab whose height changed is listed in
            // changed.
            manager.ClashDealRealTime_ClearanceHeight(doc, new List<ElementId>(), new List<ElementId> { new ElementId(10) }, new List<ElementId>(), false,
                changed, new Dictionary<string, List<string>>(), ref heights);
            // Now the pipe is lowest: 9 ft less its 0.25 ft radius.
            Assert.Equal(8.75, heights[host][lower], 9);
            Assert.Equal(new[] { lower }, changed[host]);
        }

        [Fact]
        public void TheGridClearanceIsMeasuredPerCellAndWrittenIntoAViewOfItsOwn()
        {
            var doc = Model.Load();
            var manager = new RevitClashManager();
            // Four 5 ft cells beside the supply duct: the pipe runs over the middle two, the return duct over all.
            var range = new BoundingBoxXYZ { Min = new XYZ(0, 1, 0), Max = new XYZ(20, 5, 0) };
            // Red up to 2743 mm (9 ft), green above: the bands are in millimetres.
            var config = new ClearanceConfigureData();
            // 8.75 ft is 8.75 · 304.8 = 2667 mm, which falls in the red band (green 0). 10.5 ft is
            // about 3200 mm, which falls in the green band (green 255).
            config.m_colorRegionValues = new List<ColorRegionData> { new ColorRegionData(2743, 255, 0, 0), new ColorRegionData(100000, 0, 255, 0) };
            manager.GetClearanceSettingData().SetConfigureData(doc.GetHashCode(), config);
            var cells = manager.GridClearanceHeightAnalysis(new UIDocument(doc), GridRangeOption.SelectByRectangle, 5, range, false);

            Assert.Equal(new[] { 10.5, 8.75, 8.75, 10.5 }, Enumerable.Range(0, 4).Select(c => cells[new Grid(0, c)].m_clearHeight));
            var view = doc.ActiveView;
            // The analysis makes the new view active, named after the level.
            Assert.Equal("Level 1 - Grid Clearance", view.Name);
            var texts = new FilteredElementCollector(doc, view.Id).OfClass(typeof(TextNote)).Cast<TextNote>().Select(t => t.Text).ToList();
            // The notes give each cell's height in whole millimetres, in the same order as the
            // cells.
            Assert.Equal(new[] { "3200", "2667", "2667", "3200" }, texts);
            var fills = new FilteredElementCollector(doc, view.Id).OfClass(typeof(FilledRegion)).Cast<FilledRegion>()
                .Select(f => ((FilledRegionType)doc.GetElement(f.GetTypeId())).ForegroundPatternColor.Green).ToList();
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, fills);
        }
    }
}
