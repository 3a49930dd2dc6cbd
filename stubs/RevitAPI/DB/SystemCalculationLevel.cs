// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SystemCalculationLevel, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public enum SystemCalculationLevel
    {
        None = 0,
        Flow = 1,
        All = 2,
        Performance = 3,
    }
}
