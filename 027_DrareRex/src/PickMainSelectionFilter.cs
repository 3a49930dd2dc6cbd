/*
 * Limits a pick to whole host elements of nine pipe, duct, cable tray, fitting and fabrication
 * categories, excluding link instances, and then lets an optional wrapped filter narrow the choice
 * further. AllowReference always returns false, so picks of faces, edges or elements inside links
 * are refused.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Element;

namespace DrareRex
{
    public class PickMainSelectionFilter : ISelectionFilter
    {
        private ISelectionFilter m_realFilter;

        public PickMainSelectionFilter(ISelectionFilter realFilter)
        {
            m_realFilter = realFilter;
        }

        public virtual bool AllowElement(Element element)
        {
            if (element.Category == null)
            {
                return false;
            }

            // The category value is read from the category id; elements of other categories, like
            // those with no category at all, are rejected.
            BuiltInCategory curCategory = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id);
            if (curCategory == BuiltInCategory.OST_PipeCurves ||
                curCategory == BuiltInCategory.OST_FabricationHangers ||
                curCategory == BuiltInCategory.OST_CableTray ||
                curCategory == BuiltInCategory.OST_CableTrayFitting ||
                curCategory == BuiltInCategory.OST_DuctCurves||
                curCategory == BuiltInCategory.OST_FabricationDuctwork ||
                curCategory == BuiltInCategory.OST_FabricationPipework ||
                curCategory == BuiltInCategory.OST_PipeFitting ||
                curCategory == BuiltInCategory.OST_DuctFitting)
            {
                if (element.GetType() == typeof(RevitLinkInstance))
                { 
                    return false; 
                }
                // With no wrapped filter, any element of these categories is accepted; otherwise
                // the wrapped filter's answer is final.
                if (m_realFilter != null)
                { 
                    return m_realFilter.AllowElement(element); 
                }
                return true;
            }

            return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
