/*
 * Filters Revit picking in one of two modes fixed at construction. In host mode, elements pass by
 * category and references are refused. In link mode, only link instances pass as elements, and a
 * reference passes when the linked element it points to has an allowed category. GetElementForLink
 * does that resolution and caches link instances by host element id.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Collections;
using System.Collections.Generic;

using Welvidor.RevitAPI.Element;

namespace RalreRen
{
    ///<summary>
    /// Filter that allows elements whose categories are in the available category list.
    ///</summary>
    public class ValidCategoryFilter : ISelectionFilter
    {
        private Document m_document;

        /// <summary>
        /// Set only in the constructor; it chooses between link mode and host mode for both Allow
        /// methods.
        /// </summary>
        private bool BForLink;

        private IList<Autodesk.Revit.DB.BuiltInCategory> m_categories;

        /// <summary>
        /// Created on first lookup and kept for the filter's lifetime; the keys are host element id
        /// values of link instances.
        /// </summary>
        private Dictionary<long, RevitLinkInstance> LinkInstanceCache;

        /// <summary>
        /// construct function
        /// </summary>
        /// <param name="document">document</param>

        public ValidCategoryFilter(Document document, bool bForLink)
        {
            m_document = document;
            BForLink = bForLink;
            m_categories = CategoryManager.GetAllAvailableCategorys();
        }

        public virtual bool AllowElement(Element elem)
        {
            if (BForLink)
            {
                // In link mode the category list is not consulted here; only an exact
                // RevitLinkInstance type passes.
                if (elem.GetType() == typeof(Autodesk.Revit.DB.RevitLinkInstance))
                {
                    return true;
                }
            }
            else if (elem.Category != null && m_categories.Contains(elem.Category.Id.GetCategoryValue()))
            {
                return true;
            }

            return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            if (BForLink)
            {
                Element elem = this.GetElementForLink(refer);

                if ( elem != null && elem.Category != null && m_categories.Contains(elem.Category.Id.GetCategoryValue()))
                {
                    return true;
                }
            }
            // In host mode every reference is refused, so only whole elements can be selected.
            return false;
        }

        // 获取link中的对象<对象可能在被link中并不可见，无法通过选择获得，是ulic中需要与link结合的类不具备专业category从而无法在picking中获得>
        public Element GetElementForLink(Reference refer)
        {
            if(!BForLink)
            {
                return null;
            }
            // A negative linked id, such as the invalid id -1, leaves nothing to look up in a
            // linked document.
            if(refer.LinkedElementId.GetValue() < 0)
            {
                return null;
            }

            if (LinkInstanceCache == null)
            {
                LinkInstanceCache = new Dictionary<long, RevitLinkInstance>();
            }
            long linkID = refer.ElementId.GetValue();
            if (!(LinkInstanceCache.ContainsKey(linkID)))
            {
                Element elemLink = m_document.GetElement(refer.ElementId);
                // Only link instances are cached, so any other host element is fetched again on
                // every call and yields null.
                if (elemLink.GetType() == typeof(Autodesk.Revit.DB.RevitLinkInstance))
                {
                    LinkInstanceCache.Add(linkID, elemLink as RevitLinkInstance);
                }
            }

            if (LinkInstanceCache.ContainsKey(linkID))
            {
                // GetLinkDocument can return null, for example when the link is not loaded, and
                // then the method returns null.
                Document link_doc = LinkInstanceCache[linkID].GetLinkDocument();
                if (link_doc != null)
                {
                    Element link_element = link_doc.GetElement(refer.LinkedElementId);
                    if (link_element != null)
                    {
                        return link_element;
                    }
                }
            }
            return null;
        }
    }
}
