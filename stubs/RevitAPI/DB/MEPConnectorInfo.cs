// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPConnectorInfo, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public abstract class MEPConnectorInfo
    {
    }
}
