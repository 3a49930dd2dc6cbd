/*
 * Shared by the show and hide operation-area commands: each subclass creates m_oprshowHide before
 * this fetch runs, the worker fetches and later updates the elements, and the updated count is
 * kept.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract partial class CExtShowHideOperationArea
    {
        /// <summary>The elements selected before the command, else those the user picks.</summary>
        protected override List<Element> fetchElements()
        {
            SelectionRange range = m_uiDocument.Selection.GetElementIds().Count != 0 ? SelectionRange.sbkPreSelection : SelectionRange.sbkSelection;
            List<Element> elements = m_oprshowHide.FetchElements(range, out bool userCancel);
            // A cancelled pick yields null, not an empty list.
            return userCancel ? null : elements;
        }

        protected override void updateElements(List<Element> elementList)
        {
            m_updatedCount = m_oprshowHide.UpdateElements(elementList);
        }
    }
}
