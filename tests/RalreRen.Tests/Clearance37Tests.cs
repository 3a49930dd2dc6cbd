using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace RalreRen.Tests
{
    public class Clearance37Tests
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
    }
}
