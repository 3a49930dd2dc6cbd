// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.Selection.PickedBox, written from the add-ins' calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public class PickedBox
    {
        internal PickedBox(XYZ min, XYZ max) { Min = min; Max = max; }
        public XYZ Min { get; }
        public XYZ Max { get; }
    }
}
