// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.WireType, written from the add-ins' calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Electrical
{
    public class WireType : ElementType
    {
        internal WireType() { }
    }
}
