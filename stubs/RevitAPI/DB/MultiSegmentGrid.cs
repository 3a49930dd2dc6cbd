// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MultiSegmentGrid, written from the add-ins' calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class MultiSegmentGrid : Element
    {
        internal readonly HashSet<ElementId> gridIds = new HashSet<ElementId>();
        internal MultiSegmentGrid() { }
        public ISet<ElementId> GetGridIds() => new HashSet<ElementId>(gridIds);
    }
}
