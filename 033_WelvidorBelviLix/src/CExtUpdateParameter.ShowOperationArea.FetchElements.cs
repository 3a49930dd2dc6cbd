/*
 * Creates the show variant of the operation-area worker before the shared fetch in the base class
 * uses it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CExtShowOperationArea
    {
        protected override List<Element> fetchElements()
        {
            m_oprshowHide = new Features.General.OperationArea.ShowOperationArea(m_uiApplication);
            return base.fetchElements();
        }
    }
}
