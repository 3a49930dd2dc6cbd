using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace RalreRen.Tests
{
    public class ClearanceSettingsTests
    {
        /// <summary>With pipes alone chosen in the clearance settings, the slab's clearance is measured to the pipe, not to the lower duct.</summary>
        [Fact]
        public void TheClearanceIsMeasuredToTheCategoriesChosenOnly()
        {
            var doc = Model.Load();
            var manager = new RevitClashManager();
            manager.GetClearanceSettingData().SetTreeFilterCollector(new TreeFilterCollector
            {
                m_allFilters = new Dictionary<TreeIndex, TreeFilter>
                {
                    {
                        TreeIndex.SelectionBPiping, new TreeFilter
                        {
                            m_treeIdx = TreeIndex.SelectionBPiping,
                            m_options = new Dictionary<TreeOption, bool> { { TreeOption.Category, true } },
                            m_valueRoot = new TreeFilterValueNode { m_childs = new Dictionary<string, TreeFilterValueNode> { { ((int)BuiltInCategory.OST_PipeCurves).ToString(), null } } },
                        }
                    },
                },
            }, doc.GetHashCode());
            Dictionary<string, Dictionary<string, double>> heights = null;

            manager.UpdateDatabase_ClearanceHeight(new UIDocument(doc), null, false, new Dictionary<string, List<string>>(), new Dictionary<string, List<string>>(),
                new Dictionary<string, List<string>>(), ref heights, new Dictionary<string, HashSet<string>>());

            // The pipe's bottom: 9 ft less its 0.25 ft radius (the supply duct's, 8.5 ft, is not measured).
            Assert.Equal(8.75, heights[RevitCommon.CurrentProjectId][doc.GetElement(new ElementId(40)).UniqueId], 9);
        }

        /// <summary>
        /// The legend over the drawn regions is headed by the texts of the clearance settings, not by the caller's words for slabs and regions,
        /// and grouped under a name of its own; a space's region has its height text under the space's name and number.
        /// </summary>
        [Fact]
        public void TheLegendIsHeadedByTheTextsOfTheSettings()
        {
            var doc = Model.Load("clash-and-clearance.txt");
            var manager = new RevitClashManager();
            var config = new ClearanceConfigureData { m_headerTextHeight = "Free height", m_headerTextColor = "Colour" };
            config.m_colorRegionValues = new List<ColorRegionData> { new ColorRegionData(9, 255, 0, 0), new ColorRegionData(100000, 0, 255, 0) };
            manager.GetClearanceSettingData().SetConfigureData(doc.GetHashCode(), config);
            ZenvaTo.ClearanceDrawInterface.InitClearanceDrawStyleInTransaction(doc, config.m_colorRegionValues, true);
            Dictionary<string, Dictionary<string, double>> heights = null;
            manager.UpdateDatabase_ClearanceHeight(new UIDocument(doc), null, false, new Dictionary<string, List<string>>(), new Dictionary<string, List<string>>(),
                new Dictionary<string, List<string>>(), ref heights, new Dictionary<string, HashSet<string>>());

            manager.CreateColorRegionAndHeightText(doc, heights.ToDictionary(p => p.Key, p => new HashSet<string>(p.Value.Keys)), heights, "Slab", "Region", true);

            var texts = new FilteredElementCollector(doc, doc.ActiveView.Id).OfClass(typeof(TextNote)).Cast<TextNote>().Select(t => t.Text).ToList();
            Assert.Contains("Free height", texts);
            Assert.Contains("Colour", texts);
            Assert.DoesNotContain("Slab", texts);
            Assert.Contains("Plant room-101\r\n2514.6", texts);
            Assert.Contains(new FilteredElementCollector(doc).OfClass(typeof(GroupType)).ToElements(), t => t.Name == "BelviLix Clearance Legend1");
        }

        /// <summary>A chosen space without a clearance result (nothing over it), beside a slab that has one, gets no height text, not one of 0.</summary>
        [Fact]
        public void ARegionWithoutAResultGetsNoHeightText()
        {
            var doc = Model.Load("clash-and-clearance.txt");
            var manager = new RevitClashManager();
            var config = new ClearanceConfigureData();
            config.m_colorRegionValues = new List<ColorRegionData> { new ColorRegionData(100000, 0, 255, 0) };
            manager.GetClearanceSettingData().SetConfigureData(doc.GetHashCode(), config);
            ZenvaTo.ClearanceDrawInterface.InitClearanceDrawStyleInTransaction(doc, config.m_colorRegionValues, true);
            string slab = doc.GetElement(new ElementId(40)).UniqueId, space = doc.GetElement(new ElementId(41)).UniqueId;
            var heights = new Dictionary<string, Dictionary<string, double>> { { RevitCommon.CurrentProjectId, new Dictionary<string, double> { { slab, 8.5 } } } };

            manager.CreateColorRegionAndHeightText(doc, new Dictionary<string, HashSet<string>> { { RevitCommon.CurrentProjectId, new HashSet<string> { space } } },
                heights, "Slab", "Region", true);

            var texts = new FilteredElementCollector(doc, doc.ActiveView.Id).OfClass(typeof(TextNote)).Cast<TextNote>().Select(t => t.Text).ToList();
            Assert.DoesNotContain(texts, t => t.StartsWith("Plant room-101"));
        }
    }
}
