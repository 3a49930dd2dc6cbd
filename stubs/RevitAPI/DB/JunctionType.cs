// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.JunctionType, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public enum JunctionType
    {
        Tee = 0, Tap = 1
    }
}
