/*
 * Decides which elements a Revit pick may select: elements whose category id is in the
 * available-category list, plus link instances and fabrication parts of any category; references
 * are never pickable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace RalreRen
{
    public class ClashFilter : ISelectionFilter
    {
        private Document m_doc;

        /// <summary>
        /// Category ids are stored as long so they compare directly with ElemId.GetValue of an
        /// element's category id.
        /// </summary>
        private List<long> m_BuiltInCategoryList;

        public ClashFilter(Document doc)
        {
            m_doc = doc;

            IList<BuiltInCategory> list = CategoryManager.GetAllAvailableCategorys();
            m_BuiltInCategoryList = new List<long>();
            foreach (BuiltInCategory curr in list)
            {
                m_BuiltInCategoryList.Add((long)curr);
            }
        }

        public virtual bool AllowElement(Element element)
        {
            // An empty category list accepts every element rather than none.
            if (m_BuiltInCategoryList == null || m_BuiltInCategoryList.Count == 0)
            {
                return true;
            }
            else
            {
                // This is an exact type match, so subclasses of these two types still go through
                // the category check.
                if (element.GetType() != typeof(RevitLinkInstance) && element.GetType() != typeof(FabricationPart))
                {
                    Category category = element.Category;

                    if (category == null)
                    {
                        return false;
                    }
                    else
                    {
                        return m_BuiltInCategoryList.Contains(ElemId.GetValue(category.Id));
                    }
                }
                else
                {
                    return true;
                }
            }
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
