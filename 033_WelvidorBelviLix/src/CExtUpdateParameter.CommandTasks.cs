using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract partial class CExtUpdateParameter
    {
        /// <summary>Fetches the elements to update, then updates them; nothing fetched ends the command.</summary>
        private protected override bool performCommandTasks()
        {
            List<Element> elements = fetchElements();
            if (elements == null || elements.Count == 0)
            {
                return false;
            }
            updateElements(elements);
            return true;
        }
    }
}
