using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Element;

namespace RalreRen
{
    /// <summary>
    /// Class for making a selection of elements by clicking on them.
    /// </summary>
    /// <remarks>
    /// In comparison to Revit's SelectionFilter class, this class allowed make picking filter hierarchical
    /// </remarks>
    public class PickLinkedSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Member variables
        /// </summary>
        private ISelectionFilter m_realFilter;

        /// <summary>
        /// Constructor
        /// </summary>
        public PickLinkedSelectionFilter(ISelectionFilter realFilter)
        {
            m_realFilter = realFilter;
        }

        /// <summary>
        /// Link pick: only link instances outside the excluded categories are allowed, which lets
        /// the pick reach their contents; the wrapped filter is not consulted here.
        /// </summary>
        public virtual bool AllowElement(Element element)
        {
            if (element.Category == null)
            {
                return false;
            }
            BuiltInCategory category = element.Category.Id.GetCategoryValue();
            // 排除相机, 视图, 立面, 管道系统, 风管系统, 立面标记, 剖面框
            if (category != BuiltInCategory.OST_Cameras && category != (BuiltInCategory)(-2000278) && category != (BuiltInCategory)(-2000501)
                && category != BuiltInCategory.OST_PipingSystem && category != BuiltInCategory.OST_DuctSystem
                && category != (BuiltInCategory)(-2000535) && category != BuiltInCategory.OST_SectionBox)
            {
                // Every non-link element is refused, even one whose category passes.
                if (element.GetType() == typeof(RevitLinkInstance))
                {
                    return true;
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The wrapped filter decides on the linked element; with no wrapped filter every reference
        /// is allowed.
        /// </summary>
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            if (m_realFilter != null)
            {
                return m_realFilter.AllowReference(refer, point);
            }
            else
            {
                return true;
            }
        }
    }
}
