/*
 * Restricts an interactive Revit pick to rooms, spaces or filled regions, depending on which of
 * three flags the caller sets. The constructor turns the flags into a list of exact element types.
 * AllowElement checks each hovered element against that list. AllowReference rejects every
 * sub-element reference, so only whole elements can be picked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RalreRen
{
    public class ClearanceElementsFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
    {
        private Document m_doc = null;
        private List<Type> m_typeList = null;
        public ClearanceElementsFilter(Document doc, bool isRoomChecked, bool isSpaceChecked, bool isRegionChecked)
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
                if (isRegionChecked)
                {
                    m_typeList.Add(typeof(FilledRegion));
                }
            }
        }

        public virtual bool AllowElement(Element element)
        {
            if (m_typeList != null && m_typeList.Count != 0)
            {
                if (element == null)
                {
                    return false;
                }
                // Matching compares the exact runtime type, so a subclass of a listed type is not
                // accepted.
                if (m_typeList.Contains(element.GetType()))
                {
                    if (element.GetType() == typeof(FilledRegion))
                    {
                        ElementId typeId = ((FilledRegion)element).GetTypeId();
                        FilledRegionType fillRegionType = element.Document.GetElement(typeId) as FilledRegionType;
                        // A filled region whose type IsColorRegionType reports true is rejected,
                        // even when filled regions are enabled.
                        if (fillRegionType != null && ZenvaTo.ClearanceDrawInterface.IsColorRegionType(fillRegionType))
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }
            else
            {
                // An empty list, from no flags set or a null document, lets any element through.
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
