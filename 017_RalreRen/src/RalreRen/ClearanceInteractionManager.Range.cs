using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RalreRen
{
    public partial class ClearanceInteractionManager
    {
        /// <summary>
        /// The names of the document's levels, lowest first, for the report range by level.
        /// </summary>
        public static List<string> GetLevelNames(UIDocument _uidoc)
        {
            return new FilteredElementCollector(_uidoc.Document).OfClass(typeof(Level)).Cast<Level>()
                .OrderBy(l => l.Elevation).Select(l => l.Name).ToList();
        }

        /// <summary>
        /// Whether elements are selected before the command, for the report range of the selection.
        /// </summary>
        public static bool HasPreselectedObject(UIDocument _uidoc)
        {
            return _uidoc.Selection.GetElementIds().Count > 0;
        }
    }
}
