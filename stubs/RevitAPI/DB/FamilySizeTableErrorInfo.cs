// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FamilySizeTableErrorInfo, what an import of a lookup table reports.
namespace Autodesk.Revit.DB
{
    public class FamilySizeTableErrorInfo : APIObject
    {
    }
}
