/*
 * Lets a pick operation accept only Revit link instances among elements, so the user can click
 * through to items inside links, while reference picks are judged by an optional wrapped filter.
 * AllowElement rejects elements without a category, accepts link instances, and rejects everything
 * else, including host elements of the listed pipe, duct, cable tray and fabrication categories.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Element;

namespace DrareRex
{
    /// <summary>
    /// Element-level picks pass for RevitLinkInstance elements, so items inside links can be picked.
    /// The wrapped filter is consulted only for references.
    /// </summary>
    public class PickLinkedSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Optional inner filter; it may be null, in which case every reference passes.
        /// </summary>
        private ISelectionFilter m_realFilter;

        public PickLinkedSelectionFilter(ISelectionFilter realFilter)
        {
            m_realFilter = realFilter;
        }

        public virtual bool AllowElement(Element element)
        {
            if (element.Category == null)
            {
                return false;
            }

            if (element is RevitLinkInstance)
            {
                return true;
            }

            BuiltInCategory curCategory = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id);
            if (curCategory == BuiltInCategory.OST_PipeCurves ||
                curCategory == BuiltInCategory.OST_FabricationHangers ||
                curCategory == BuiltInCategory.OST_CableTray ||
                curCategory == BuiltInCategory.OST_CableTrayFitting ||
                curCategory == BuiltInCategory.OST_DuctCurves ||
                curCategory == BuiltInCategory.OST_FabricationDuctwork ||
                curCategory == BuiltInCategory.OST_FabricationPipework ||
                curCategory == BuiltInCategory.OST_PipeFitting ||
                curCategory == BuiltInCategory.OST_DuctFitting)
            {
                // Any element reaching this point has already failed the RevitLinkInstance test,
                // so host elements of these MEP categories fall through to false here.
                if (element.GetType() != typeof(RevitLinkInstance))
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            // References are delegated to the wrapped filter when one was supplied.
            if (m_realFilter != null)
            {
                return m_realFilter.AllowReference(refer, point);
            }
            return true;
        }
    }
}
