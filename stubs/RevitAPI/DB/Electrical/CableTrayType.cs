// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.CableTrayType, written from the add-ins' calls.
namespace Autodesk.Revit.DB.Electrical
{
    public partial class CableTrayType : MEPCurveType
    {
    }
}
