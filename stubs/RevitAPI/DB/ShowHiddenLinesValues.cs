// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ShowHiddenLinesValues, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public enum ShowHiddenLinesValues
    {
        None,
        ByDiscipline,
        All,
    }
}
