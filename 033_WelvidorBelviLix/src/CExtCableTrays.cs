/*
 * Cable tray command whose loadCableTrayShapeFromTemplate opens cabletray.rvt from the Design
 * folder under the server path. It looks for the first cable tray type with the requested shape
 * and fitting mode and copies that type into the active document. It returns the copy as an
 * ElementType, or null when nothing was copied. The template document is closed even when the
 * lookup or the copy throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI;

namespace Welvidor.BelviLix
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [ARevVirtualDbCategories(BuiltInCategory.OST_CableTray, BuiltInCategory.OST_CableTrayFitting)]
    [ARevDatasetDemand(true)]
    [Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    [CommandId(CommandId.CmdIdCableTray)]
    public class CExtCableTrays : CExtBaseCommand
    {

        public ElementType loadCableTrayShapeFromTemplate(CableTrayShape shape, bool isWithoutFittings)
        {
            // Ends up as the negation of isWithoutFittings: true asks for a type with fittings and
            // false for one without.
            bool bFittings = true;
            ICollection<ElementId> newElementIds;
            ElementId newElementId;

            String strPath = null;
            Document tempDoc = null;

            strPath = MrModel.serverPath().GetString() + @"\Design\cabletray.rvt";
            tempDoc = m_application.OpenDocumentFile(strPath);
            try
            {
            CopyPasteOptions copyPasteOptions = new CopyPasteOptions();
            List<ElementType> list = ElementIter.ElementTypes(tempDoc, BuiltInCategory.OST_CableTray);
            List<ElementId> filterElements = new List<ElementId>();
            ElementType current;
            CableTrayType cableTrayType;
            if (isWithoutFittings)
            {
                bFittings = false;
            }

            using (List<ElementType>.Enumerator enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    cableTrayType = (CableTrayType)current;
                    // Only the first match in iteration order is taken. For example, if two types
                    // have the requested shape and fitting mode, just the first is copied.
                    if (cableTrayType.ShapeType == shape && cableTrayType.IsWithFitting == bFittings)
                    {
                        filterElements.Add(current.Id);
                        break;
                    }
                }
            }

            newElementIds = ElementTransformUtils.CopyElements(tempDoc, filterElements, m_document, null, copyPasteOptions);
            }
            finally
            {
                // Closing in finally releases the template in every case; the copied ids already
                // belong to m_document.
                tempDoc.Close();
            }
            
            newElementId = null;
            
            // Keeps the last id in the returned collection. With one copied type this is that
            // type's id, and with none it stays null, so the method returns null.
            foreach (ElementId item in newElementIds)
            {
                newElementId = item;
            }


            if (newElementId != null)
            {
                return (ElementType)m_document.GetElement(newElementId);
            }
            return null;
        }
    }
}
