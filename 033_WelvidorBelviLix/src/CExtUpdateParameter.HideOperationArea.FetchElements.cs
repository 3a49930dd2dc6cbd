/*
 * Creates the hide variant of the operation-area worker before the shared fetch in the base class
 * uses it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CExtHideOperationArea
    {
        protected override List<Element> fetchElements()
        {
            m_oprshowHide = new Features.General.OperationArea.HideOperationArea(m_uiApplication);
            return base.fetchElements();
        }
    }
}
