// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mechanical.ReturnAirflowType, written from the add-ins' calls.
namespace Autodesk.Revit.DB.Mechanical
{
    public enum ReturnAirflowType
    {
        Specified = 0,
    }
}
