// BelviLix element and calculation layer (Welvidor.BelviLix): picking the elements of a duct branch.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSelection
    {
        /// <summary>
        /// The elements of a duct branch, selected beforehand or picked by the user: those that pass
        /// the filter and have a duct connector; the first one is where the branch starts. Null when the user presses ESC.
        /// </summary>
        public List<Element> selectDuctBranch()
        {
            return selectElements(true)?.Where(e => new CRevElement(e).endConnectors.Any(c => c.connector.Domain == Domain.DomainHvac)).ToList();
        }
    }
}
