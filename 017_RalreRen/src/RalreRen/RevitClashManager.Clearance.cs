/*
 * Keeps a per-document cache of free heights, keyed by the document's hash code, then a link id,
 * then a region's UniqueId. GetClearanceItems gathers every categorised non-view element that has
 * a box, from the host and its links. Regions are the items of the chosen categories plus floors,
 * and MeasureClearance finds the lowest bottom above each region's base among the obstacles.
 * UpdateDatabase_ClearanceHeight fills the cache, the caller's maps and the clearance container,
 * then drops regions gone from the model. The real-time method reruns it on cached regions and
 * reports only changed heights, while the grid analysis measures square cells instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenvaTo;

namespace RalreRen
{
    /// <summary>
    /// The clearance analysis: the free height above each region (a slab's top, or a room's, space's or filled
    /// region's level) up to the lowest element over it, per region and on a grid.
    /// </summary>
    public partial class RevitClashManager
    {
        /// <summary>
        /// Heights are in Revit's internal feet; DrawGrid multiplies by 304.8 to get millimetres. A
        /// document's entry is created on its first update and never removed, and regions leave it
        /// only in the deletion pass of UpdateDatabase_ClearanceHeight.
        /// </summary>
        private readonly Dictionary<int, Dictionary<string, Dictionary<string, double>>> m_clearanceHeights = new Dictionary<int, Dictionary<string, Dictionary<string, double>>>();
        /// <summary>
        /// Each UpdateDatabase_ClearanceHeight replaces this list rather than clearing it. It holds
        /// the boxes of the host elements named by every document key except the current project's,
        /// skipping any without a box.
        /// </summary>
        private List<BoundingBoxXYZ> m_gridRangeBoxes = new List<BoundingBoxXYZ>();

        /// <summary>
        /// A region or an obstacle: where it comes from and its box in host coordinates.
        /// </summary>
        private class ClearanceItem
        {
            public string m_linkId;
            public Element m_element;
            public BoundingBoxXYZ m_box;
        }

        /// <summary>
        /// Measures the regions (all of them, or those given by link id) and files each under new, updated or
        /// invalid (nothing above it); regions measured before and gone from the model are deleted.
        /// </summary>
        public void UpdateDatabase_ClearanceHeight(UIDocument uidoc, Dictionary<string, HashSet<string>> linkIdToElementIds, bool bIsRealTime,
            Dictionary<string, List<string>> updatedRegions, Dictionary<string, List<string>> newRegions, Dictionary<string, List<string>> deletedRegions,
            ref Dictionary<string, Dictionary<string, double>> clearanceHeights, Dictionary<string, HashSet<string>> invalidRegions)
        {
            Document doc = uidoc.Document;
            Dictionary<string, Dictionary<string, double>> known;
            if (!m_clearanceHeights.TryGetValue(doc.GetHashCode(), out known))
            {
                known = new Dictionary<string, Dictionary<string, double>>();
                m_clearanceHeights[doc.GetHashCode()] = known;
            }
            ClearanceAnalysisContainer container = GetClearanceContainer(doc);
            clearanceHeights = clearanceHeights ?? new Dictionary<string, Dictionary<string, double>>();
            List<ClearanceItem> items = GetClearanceItems(doc);
            m_gridRangeBoxes = GetDocuments(doc).Keys.Where(k => k != RevitCommon.CurrentProjectId)
                .Select(k => doc.GetElement(k).get_BoundingBox(null)).Where(b => b != null).ToList();
            // Floors are always regions, whatever categories the settings list, and BaseHeight
            // measures a floor from its top.
            HashSet<int> regionCategories = new HashSet<int>(m_clearanceSettingData.GetSourceCategories(doc.GetHashCode())) { (int)BuiltInCategory.OST_Floors };
            // A null filter takes every region; otherwise only the pairs of link id and UniqueId
            // that Contains finds in it are taken.
            List<ClearanceItem> regions = items.Where(i => regionCategories.Contains(i.m_element.Category.Id.IntegerValue)
                && (linkIdToElementIds == null || Contains(linkIdToElementIds, i.m_linkId, i.m_element.UniqueId))).ToList();

            ProgressManager progress = ProgressManager.GetInstance();
            progress.ProgressStart();
            progress.ProgressAddNewRange(regions.Count, 1.0);
            try
            {
                foreach (ClearanceItem region in regions)
                {
                    progress.ProgressIncrementStable();
                    string objectId = region.m_element.UniqueId;
                    // Obstacles are worked out again for each region, with the region itself left
                    // out, so a slab's own box never caps its height.
                    double height = MeasureClearance(region.m_box, BaseHeight(region), Obstacles(doc, items).Where(i => i != region));
                    // When nothing is above, the height is infinity. The region then goes only to
                    // invalidRegions and is written to no height map, the cache included.
                    if (double.IsInfinity(height))
                    {
                        AddTo(invalidRegions, region.m_linkId, objectId);
                        continue;
                    }
                    // This is checked before Set writes the cache, so a region seen for the first
                    // time goes to newRegions and a later run files it under updatedRegions.
                    bool isNew = !known.ContainsKey(region.m_linkId) || !known[region.m_linkId].ContainsKey(objectId);
                    AddTo(isNew ? newRegions : updatedRegions, region.m_linkId, objectId);
                    Set(known, region.m_linkId, objectId, height);
                    Set(clearanceHeights, region.m_linkId, objectId, height);
                    container.addObjectIdInDraw(region.m_linkId, objectId, height);
                }
            }
            finally
            {
                // Closing in finally keeps the progress display from staying open when a
                // measurement throws.
                progress.ProgressClose();
            }
            Dictionary<string, Document> documents = GetDocuments(doc);
            // The deletion pass walks the whole cache, not only the filtered regions, so a partial
            // update still reports regions removed elsewhere.
            foreach (KeyValuePair<string, Dictionary<string, double>> link in known)
            {
                Document source;
                // The keys are copied with ToList because removing from link.Value while
                // enumerating its live key collection would throw.
                foreach (string objectId in link.Value.Keys.ToList())
                {
                    // A region is dropped when its link id no longer maps to a document, or its
                    // UniqueId no longer finds an element in that document.
                    if (!documents.TryGetValue(link.Key, out source) || source.GetElement(objectId) == null)
                    {
                        link.Value.Remove(objectId);
                        AddTo(deletedRegions, link.Key, objectId);
                    }
                }
            }
        }

        public void UpdateDatabaseWithoutSetting_Clearance(UIDocument uidoc, bool bShowProgress)
        {
            Dictionary<string, Dictionary<string, double>> heights = null;
            // Runs the analysis over all regions into throwaway maps, so only the cache, the
            // container and the grid range boxes keep the result.
            UpdateDatabase_ClearanceHeight(uidoc, null, false, new Dictionary<string, List<string>>(), new Dictionary<string, List<string>>(),
                new Dictionary<string, List<string>>(), ref heights, new Dictionary<string, HashSet<string>>());
        }

        /// <summary>
        /// Measures the known regions again after a change of the model; those whose height changed are
        /// returned to be redrawn, those gone as removed.
        /// </summary>
        public void ClashDealRealTime_ClearanceHeight(Document doc, ICollection<ElementId> ids1, ICollection<ElementId> ids2, ICollection<ElementId> ids3, bool bIsUpdater,
            Dictionary<string, List<string>> changedRegions, Dictionary<string, List<string>> removedRegions, ref Dictionary<string, Dictionary<string, double>> clearanceHeights)
        {
            Dictionary<string, Dictionary<string, double>> known;
            // With nothing cached for the document there is nothing to remeasure, and the output
            // maps are left as they were passed.
            if (!m_clearanceHeights.TryGetValue(doc.GetHashCode(), out known) || known.Count == 0)
            {
                return;
            }
            // A deep copy is needed because UpdateDatabase_ClearanceHeight writes new heights into
            // the same inner dictionaries; a shallow copy would compare each height with itself.
            Dictionary<string, Dictionary<string, double>> before = known.ToDictionary(p => p.Key, p => new Dictionary<string, double>(p.Value));
            // Limits remeasuring to the regions already in the cache.
            Dictionary<string, HashSet<string>> regions = known.ToDictionary(p => p.Key, p => new HashSet<string>(p.Value.Keys));
            Dictionary<string, Dictionary<string, double>> heights = null;
            Dictionary<string, List<string>> measured = new Dictionary<string, List<string>>();
            // One map serves as both the new and the updated list, since only the change of height
            // matters here. Invalid regions land in a throwaway set.
            UpdateDatabase_ClearanceHeight(new UIDocument(doc), regions, true, measured, measured, removedRegions, ref heights, new Dictionary<string, HashSet<string>>());
            clearanceHeights = new Dictionary<string, Dictionary<string, double>>();
            foreach (KeyValuePair<string, Dictionary<string, double>> link in heights)
            {
                foreach (KeyValuePair<string, double> region in link.Value)
                {
                    double old;
                    // A region counts as changed if it was absent before or moved by more than
                    // 1e-9 feet; for example, 9.5 before and 9.25 after is reported, but 9.5 both
                    // times is not. Regions that became invalid are missing from heights, so they
                    // are not reported here.
                    if (!before[link.Key].TryGetValue(region.Key, out old) || Math.Abs(old - region.Value) > 1e-9)
                    {
                        AddTo(changedRegions, link.Key, region.Key);
                        Set(clearanceHeights, link.Key, region.Key, region.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The measured regions among the given elements (all measured regions without them).
        /// </summary>
        public Dictionary<string, HashSet<string>> GetClearanceRegionGroups(Document doc, Dictionary<string, HashSet<string>> linkIdToElementIds)
        {
            Dictionary<string, HashSet<string>> result = new Dictionary<string, HashSet<string>>();
            Dictionary<string, Dictionary<string, double>> known;
            if (m_clearanceHeights.TryGetValue(doc.GetHashCode(), out known))
            {
                foreach (KeyValuePair<string, Dictionary<string, double>> link in known)
                {
                    // A null filter keeps every cached region of the link.
                    foreach (string objectId in link.Value.Keys.Where(o => linkIdToElementIds == null || Contains(linkIdToElementIds, link.Key, o)))
                    {
                        if (!result.ContainsKey(link.Key)) result.Add(link.Key, new HashSet<string>());
                        result[link.Key].Add(objectId);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Draws the regions' colour regions and height texts in the active view, under the legend's header texts of the
        /// settings; the caller names slabs and regions with its words for them.
        /// </summary>
        public void CreateColorRegionAndHeightText(Document doc, Dictionary<string, HashSet<string>> regions, Dictionary<string, Dictionary<string, double>> clearanceHeights,
            string slabText, string regionText, bool startTransaction)
        {
            // Without stored settings, a default ClearanceConfigureData supplies the colour ranges
            // and the header text style.
            ClearanceConfigureData config = m_clearanceSettingData.GetConfigureData(doc.GetHashCode()) ?? new ClearanceConfigureData();
            string info = null;
            ClearanceDrawInterface.CreateColorRegionAndHeightText(doc, doc.ActiveView, regions, clearanceHeights, GetClearanceContainer(doc),
                config.m_colorRegionValues, config.m_headerTextHeight, config.m_headerTextColor, ref info, startTransaction);
        }

        public bool GetExpectedHeight(Document doc, string linkId, string objectId, ref double expectedHeight)
        {
            return GetClearanceContainer(doc).getExpectedHeight(linkId, objectId, ref expectedHeight);
        }

        /// <summary>
        /// The clearance of each given region (link id to region id to its expected height).
        /// </summary>
        public List<ClearanceData> GetClearanceDataBySelectedObjects(Document doc, Dictionary<string, Dictionary<string, double>> regions)
        {
            List<ClearanceData> result = new List<ClearanceData>();
            Dictionary<string, Dictionary<string, double>> known;
            m_clearanceHeights.TryGetValue(doc.GetHashCode(), out known);
            foreach (KeyValuePair<string, Dictionary<string, double>> link in regions)
            {
                foreach (KeyValuePair<string, double> region in link.Value)
                {
                    // The -1 remains only when the document or the link has no cache. If the link
                    // is cached but the region is not, a failed TryGetValue overwrites it with 0.
                    double height = -1;
                    if (known != null && known.ContainsKey(link.Key)) known[link.Key].TryGetValue(region.Key, out height);
                    // Clearance and total height are both the cached height, while the expected
                    // height is the one the caller passed.
                    result.Add(new ClearanceData { m_linkId = link.Key, m_objectId = region.Key, m_clearanceHeight = height, m_totalHeight = height, m_expectedHeight = region.Value });
                }
            }
            return result;
        }

        /// <summary>
        /// The boxes of the linked models of the last analysis; none means no links.
        /// </summary>
        public List<BoundingBoxXYZ> GetGridRangeBoundingBoxList()
        {
            // Returns the list itself, not a copy; the next UpdateDatabase_ClearanceHeight assigns
            // a new list rather than changing this one.
            return m_gridRangeBoxes;
        }

        /// <summary>
        /// Measures the clearance on square cells over the range from the active view's level, and draws each
        /// cell as a filled region coloured by its height with the height as text, in a plan view of its own.
        /// Returns the heights by cell (row, column).
        /// </summary>
        public Dictionary<Grid, GridValue> GridClearanceHeightAnalysis(UIDocument uidoc, GridRangeOption option, double gridSize, BoundingBoxXYZ range, bool bIsRealTime)
        {
            Document doc = uidoc.Document;
            View sourceView = doc.ActiveView;
            List<ClearanceItem> items = GetClearanceItems(doc);
            // Every cell is measured from the active view's level elevation, or 0 when the view
            // has no level, unlike the per-region base of the region analysis.
            double baseZ = sourceView.GenLevel != null ? sourceView.GenLevel.Elevation : 0;
            if (option == GridRangeOption.CurrentView || range == null)
            {
                // For the current-view option, or when no range is given, the range is the union
                // of every item's box from the host and links.
                range = UnionBox(items.Select(i => i.m_box));
            }
            Dictionary<Grid, GridValue> grids = new Dictionary<Grid, GridValue>(new GridComparer());
            if (range == null || gridSize <= 0)
            {
                // Returns empty when there are no items to bound, or when the cell size is zero or
                // negative.
                return grids;
            }
            // The 1e-9 stops a rounding error from adding a row: a span of 10 with size 2.5 gives
            // 3.999… and so 4 rows. A span of 10.1 gives 5 rows, the last overhanging the range,
            // and a span of 0 still gives 1.
            int rows = Math.Max(1, (int)Math.Ceiling((range.Max.Y - range.Min.Y) / gridSize - 1e-9));
            int columns = Math.Max(1, (int)Math.Ceiling((range.Max.X - range.Min.X) / gridSize - 1e-9));
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    BoundingBoxXYZ cell = new BoundingBoxXYZ
                    {
                        Min = new XYZ(range.Min.X + c * gridSize, range.Min.Y + r * gridSize, baseZ),
                        Max = new XYZ(range.Min.X + (c + 1) * gridSize, range.Min.Y + (r + 1) * gridSize, baseZ),
                    };
                    // Every obstacle counts here, with nothing excluded; MeasureClearance still
                    // skips spatial elements and anything whose bottom is not above baseZ.
                    double height = MeasureClearance(cell, baseZ, Obstacles(doc, items));
                    // An open cell keeps an infinite height in the first argument, while the third
                    // gets 0 in its place.
                    GridValue value = new GridValue(height, 0, double.IsInfinity(height) ? 0 : height);
                    value.m_isInitialized = true;
                    grids.Add(new Grid(r, c), value);
                }
            }
            // Drawing goes into the grid clearance view, or into the active view when that call
            // returns null.
            View output = ClearanceDrawInterface.ActivateOrCreateViewForGridClearance(uidoc, "Grid Clearance", true);
            DrawGrid(doc, output ?? sourceView, range, gridSize, grids);
            return grids;
        }

        private void DrawGrid(Document doc, View view, BoundingBoxXYZ range, double gridSize, Dictionary<Grid, GridValue> grids)
        {
            ClearanceConfigureData config = m_clearanceSettingData.GetConfigureData(doc.GetHashCode()) ?? new ClearanceConfigureData();
            ClearanceDrawInterface.InitClearanceDrawStyleInTransaction(doc, config.m_colorRegionValues, false);
            List<FilledRegionType> types = ClearanceDrawInterface.GetColorRegionTypeIds(doc).Select(id => doc.GetElement(id) as FilledRegionType).ToList();
            TextNoteOptions textOptions = ClearanceDrawInterface.GetColorTextNoteOptions(doc);
            using (Transaction t = new Transaction(doc, "Draw grid clearance"))
            {
                t.Start();
                foreach (KeyValuePair<Grid, GridValue> pair in grids)
                {
                    // Each cell's corner is rebuilt from its row and column. z comes from the
                    // drawing view's level, or 0, not from the baseZ used to measure.
                    double x = range.Min.X + pair.Key.m_columnIndex * gridSize, y = range.Min.Y + pair.Key.m_rowIndex * gridSize, z = view.GenLevel != null ? view.GenLevel.Elevation : 0;
                    double height = pair.Value.m_clearHeight;
                    // Converts feet to whole millimetres; for example, 8.2 feet is 2499.36 mm and
                    // shows as "2499". An open cell shows "-".
                    string text = double.IsInfinity(height) ? "-" : (height * 304.8).ToString("0", CultureInfo.InvariantCulture);
                    // Open cells, and heights for which no colour range yields a type, get no
                    // filled region, only their text.
                    FilledRegionType type = double.IsInfinity(height) ? null : ClearanceDrawInterface.GetFilledRegionType(height * 304.8, config.m_colorRegionValues, types);
                    if (type != null)
                    {
                        XYZ a = new XYZ(x, y, z), b = new XYZ(x + gridSize, y, z), c = new XYZ(x + gridSize, y + gridSize, z), d = new XYZ(x, y + gridSize, z);
                        // The four lines close the square a, b, c, d back to its start, giving the
                        // one closed loop of the region.
                        FilledRegion.Create(doc, type.Id, view.Id, new List<CurveLoop> { CurveLoop.Create(new List<Curve> { Line.CreateBound(a, b), Line.CreateBound(b, c), Line.CreateBound(c, d), Line.CreateBound(d, a) }) });
                    }
                    TextNote.Create(doc, view.Id, new XYZ(x + gridSize / 2, y + gridSize / 2, z), text, textOptions);
                }
                // All cells go in one transaction, so if any create throws, disposing the
                // uncommitted transaction rolls back every cell.
                t.Commit();
            }
        }

        /// <summary>
        /// The elements with a solid, host and links, with their boxes in host coordinates.
        /// </summary>
        private static List<ClearanceItem> GetClearanceItems(Document doc)
        {
            List<ClearanceItem> items = new List<ClearanceItem>();
            foreach (KeyValuePair<string, Document> source in GetDocuments(doc))
            {
                // Only instances are read, from the host and from every linked document that
                // GetDocuments gives.
                foreach (Element element in new FilteredElementCollector(source.Value).WhereElementIsNotElementType().ToElements())
                {
                    // Uncategorised elements are skipped because later filters read Category.Id,
                    // and views are never regions or obstacles.
                    if (element.Category == null || element is View)
                    {
                        continue;
                    }
                    BoundingBoxXYZ box = GetBox(doc, source.Key, element.UniqueId);
                    // Spatial elements without a stored box fall back to their own bounding box,
                    // which is in their own document's coordinates.
                    if (box == null && element is SpatialElement)
                    {
                        box = element.get_BoundingBox(null);
                    }
                    // Elements with no box at all are left out, as neither region nor obstacle.
                    if (box != null)
                    {
                        items.Add(new ClearanceItem { m_linkId = source.Key, m_element = element, m_box = box });
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// The items of the categories chosen in the clearance settings' trees, the obstacles measured; all of them before
        /// any choice.
        /// </summary>
        private IEnumerable<ClearanceItem> Obstacles(Document doc, List<ClearanceItem> items)
        {
            TreeFilterCollector collector = m_clearanceSettingData.GetTreeFilterCollector(doc.GetHashCode());
            // Without saved trees, every item is an obstacle.
            if (collector == null || collector.m_allFilters == null)
            {
                return items;
            }
            // Category ids are gathered as strings from all filters and matched against each
            // item's integer id in text form, so an id of 42 matches "42". A filter with no
            // category list adds none.
            HashSet<string> categories = new HashSet<string>(collector.m_allFilters.Values.SelectMany(f => f.GetValuesByTreeOption(TreeOption.Category) ?? new List<string>()));
            return items.Where(i => categories.Contains(i.m_element.Category.Id.IntegerValue.ToString()));
        }

        /// <summary>
        /// Where the free height of a region starts: a slab's top, else the bottom of the region.
        /// </summary>
        private static double BaseHeight(ClearanceItem region)
        {
            // For example, a floor box from Z 9.5 to 10 gives base 10, and a room box from 10 to
            // 20 also gives 10.
            return region.m_element is Floor ? region.m_box.Max.Z : region.m_box.Min.Z;
        }

        /// <summary>
        /// The distance from the base up to the lowest bottom of the elements over the area; infinity when
        /// nothing is over it.
        /// </summary>
        private static double MeasureClearance(BoundingBoxXYZ area, double baseZ, IEnumerable<ClearanceItem> obstacles)
        {
            double lowest = double.PositiveInfinity;
            foreach (ClearanceItem item in obstacles)
            {
                BoundingBoxXYZ b = item.m_box;
                // Overlap is strict, so boxes that only touch in plan do not count: an area
                // spanning X 0 to 10 and an obstacle spanning X 10 to 12 give no cover.
                bool over = b.Min.X < area.Max.X && area.Min.X < b.Max.X && b.Min.Y < area.Max.Y && area.Min.Y < b.Max.Y;
                // Spatial elements never cap a height, and an obstacle must start more than 1e-6
                // feet above the base, so one starting at the slab top is ignored. For example,
                // with base 10, a duct bottom at 18 and a beam bottom at 17 give 17 − 10 = 7.
                if (over && !(item.m_element is SpatialElement) && b.Min.Z > baseZ + 1e-6 && b.Min.Z < lowest)
                {
                    lowest = b.Min.Z;
                }
            }
            // When no obstacle is found, infinity minus the base stays infinity, which callers
            // treat as invalid.
            return lowest - baseZ;
        }

        private static BoundingBoxXYZ UnionBox(IEnumerable<BoundingBoxXYZ> boxes)
        {
            BoundingBoxXYZ result = null;
            foreach (BoundingBoxXYZ b in boxes)
            {
                // The first box is copied, then the result is widened per axis; for example,
                // (0,0,0)-(1,1,1) and (2,−1,0)-(3,0,4) give (0,−1,0)-(3,1,4). With no boxes the
                // result is null.
                result = result == null ? new BoundingBoxXYZ { Min = b.Min, Max = b.Max } : new BoundingBoxXYZ
                {
                    Min = new XYZ(Math.Min(result.Min.X, b.Min.X), Math.Min(result.Min.Y, b.Min.Y), Math.Min(result.Min.Z, b.Min.Z)),
                    Max = new XYZ(Math.Max(result.Max.X, b.Max.X), Math.Max(result.Max.Y, b.Max.Y), Math.Max(result.Max.Z, b.Max.Z)),
                };
            }
            return result;
        }

        private static void AddTo(Dictionary<string, List<string>> map, string linkId, string objectId)
        {
            // A null map means the caller keeps no such list, and an id already listed is not
            // added a second time.
            if (map == null) return;
            if (!map.ContainsKey(linkId)) map.Add(linkId, new List<string>());
            if (!map[linkId].Contains(objectId)) map[linkId].Add(objectId);
        }

        private static void AddTo(Dictionary<string, HashSet<string>> map, string linkId, string objectId)
        {
            if (map == null) return;
            if (!map.ContainsKey(linkId)) map.Add(linkId, new HashSet<string>());
            map[linkId].Add(objectId);
        }

        private static void Set(Dictionary<string, Dictionary<string, double>> map, string linkId, string objectId, double value)
        {
            // The map must not be null, and the value is overwritten when the region is already
            // present.
            if (!map.ContainsKey(linkId)) map.Add(linkId, new Dictionary<string, double>());
            map[linkId][objectId] = value;
        }
    }
}
