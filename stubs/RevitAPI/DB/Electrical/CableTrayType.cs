// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.CableTrayType, its shape and fitting mode.
namespace Autodesk.Revit.DB.Electrical
{
    public partial class CableTrayType : MEPCurveType
    {
        public CableTrayShape ShapeType { get; set; }

        public bool IsWithFitting { get; set; } = true;
    }
}
