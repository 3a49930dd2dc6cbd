/*
 * Lets a user pick rooms or spaces that sit inside linked Revit models. AllowElement admits only
 * link instances, so the cursor can reach a link. AllowReference then follows the reference into
 * the link's document and accepts it only when that element's exact type was enabled in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RalreRen
{
    public class LinkedClearanceElementsFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
    {
        private Document m_doc = null;
        private List<Type> m_typeList = null;
        public LinkedClearanceElementsFilter(Document doc, bool isRoomChecked, bool isSpaceChecked, bool isRegionChecked)
        {
            m_doc = doc;
            m_typeList = new List<Type>();
            if (doc != null)
            {
                if (isRoomChecked)
                {
                    m_typeList.Add(typeof(Room));
                }
                if (isSpaceChecked)
                {
                    m_typeList.Add(typeof(Space));
                }
            }
        }

        public virtual bool AllowElement(Element element)
        {
            if (element.GetType() == typeof(RevitLinkInstance))
            {
                return true;
            }
            return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            // refer.ElementId names the link instance in the host document, while
            // refer.LinkedElementId names the element inside the linked document.
            RevitLinkInstance ins = m_doc.GetElement(refer.ElementId) as RevitLinkInstance;
            if (ins != null)
            {
                Element element = ins.GetLinkDocument().GetElement(refer.LinkedElementId);
                // An empty list, as when doc is null or neither flag is set, rejects every
                // reference.
                if (element != null && m_typeList.Contains(element.GetType()))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
