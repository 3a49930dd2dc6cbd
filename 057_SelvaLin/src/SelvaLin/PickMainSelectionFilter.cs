/*
 * Two Revit selection filters that split picking between host-model elements and link instances,
 * each wrapping an optional inner filter. Both reject elements without a category and those in a
 * fixed set of camera, viewer, site, system, elevation-mark and section-box categories.
 * PickMainSelectionFilter accepts the remaining non-link elements, subject to the inner filter,
 * and refuses every reference; PickLinkedSelectionFilter accepts only RevitLinkInstance elements
 * and hands reference checks to the inner filter.
 */
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace SelvaLin
{
    public class PickMainSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// May be null; then every element that passes the category and link tests is accepted.
        /// </summary>
        private ISelectionFilter m_realFilter;

        public PickMainSelectionFilter(ISelectionFilter realFilter)
        {
            m_realFilter = realFilter;
        }

        public virtual bool AllowElement(Element element)
        {
            // Checked first because the category id is read on the next line.
            if (null == element.Category)
                return false;

            BuiltInCategory eleCateValue = ElemId.GetCategoryValue(element.Category.Id);

            if ((element.Category != null 
                && eleCateValue != BuiltInCategory.OST_Cameras
                && eleCateValue != BuiltInCategory.OST_Viewers
                && eleCateValue != BuiltInCategory.OST_IOS_GeoSite
                && eleCateValue != BuiltInCategory.OST_PipingSystem
                && eleCateValue != BuiltInCategory.OST_DuctSystem
                && eleCateValue != BuiltInCategory.OST_ElevationMarks
                && eleCateValue != BuiltInCategory.OST_SectionBox))
            {
                // Exact type comparison: link instances are never selectable through this filter,
                // even when the inner filter would allow them.
                if (element.GetType() == typeof(RevitLinkInstance))
                    return false;

                if (m_realFilter != null)
                    return m_realFilter.AllowElement(element);
                else
                    return true;
            }
            else
                return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            // Always false, so any pick that is tested by reference is refused.
            return false;
        }
    }
    

    public class PickLinkedSelectionFilter : ISelectionFilter
    {
        private ISelectionFilter m_realFilter;

        public PickLinkedSelectionFilter(ISelectionFilter realFilter)
        {
            m_realFilter = realFilter;
        }

        public virtual bool AllowElement(Element element)
        {
            if (null == element.Category)
                return false;

            BuiltInCategory eleCateValue = ElemId.GetCategoryValue(element.Category.Id);

            if ((element.Category != null 
                && eleCateValue != BuiltInCategory.OST_Cameras
                && eleCateValue != BuiltInCategory.OST_Viewers
                && eleCateValue != BuiltInCategory.OST_IOS_GeoSite
                && eleCateValue != BuiltInCategory.OST_PipingSystem
                && eleCateValue != BuiltInCategory.OST_DuctSystem
                && eleCateValue != BuiltInCategory.OST_ElevationMarks
                && eleCateValue != BuiltInCategory.OST_SectionBox))
            {
                // The inner filter is not consulted for elements here; it only affects
                // AllowReference.
                return  element.GetType() == typeof(RevitLinkInstance) ? true : false;
            }
            else
                return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            // With no inner filter every reference is allowed.
            if (m_realFilter != null)
                return m_realFilter.AllowReference(refer, point);
            else
                return true;
        }
    }
}
