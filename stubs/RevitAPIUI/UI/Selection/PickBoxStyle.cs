// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.Selection.PickBoxStyle, written from the add-ins' calls.
namespace Autodesk.Revit.UI.Selection
{
    public enum PickBoxStyle
    {
        Crossing,
        Enclosing,
        Directional,
    }
}
