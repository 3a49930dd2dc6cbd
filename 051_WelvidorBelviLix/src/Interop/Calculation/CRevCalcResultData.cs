// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): writes a calculation's results back to the parts it placed.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public static class CRevCalcResultData
    {
        /// <summary>Writes each transition's height above its level, where its ends placed it, into its elevation parameter.</summary>
        public static void setReducerOffsets(Document document, List<CRevDetailedElement> reducers)
        {
            foreach (var reducer in reducers)
            {
                if (reducer == null || !reducer.refresh() || reducer.element.Document != document) continue;
                new CRevProductElement(reducer.element).updateElevation();
            }
        }
    }
}
