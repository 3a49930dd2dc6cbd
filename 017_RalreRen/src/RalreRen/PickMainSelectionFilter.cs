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
    public class PickMainSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Member variables
        /// </summary>
        private ISelectionFilter m_realFilter;

        /// <summary>
        /// Constructor
        /// </summary>
        public PickMainSelectionFilter(ISelectionFilter realFilter)
        {
            m_realFilter = realFilter;
        }

        /// <summary>
        /// Host pick: excluded categories and link instances are refused; anything left goes to the
        /// wrapped filter, or is allowed when there is none.
        /// </summary>
        public virtual bool AllowElement(Element element)
        {
            // A null category would throw on the Id access below.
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
                // Link instances are refused here because linked elements are picked through
                // PickLinkedSelectionFilter instead.
                if (element.GetType() == typeof(RevitLinkInstance))
                {
                    return false;
                }

                if (m_realFilter != null)
                {
                    return m_realFilter.AllowElement(element);
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// References are always refused, so picking never descends into linked models.
        /// </summary>
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
