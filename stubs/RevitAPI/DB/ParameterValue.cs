// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ParameterValue, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public abstract class ParameterValue
    {
    }
}
