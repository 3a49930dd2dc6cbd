// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.Tab, written from the add-ins' calls.
namespace Autodesk.Revit.UI
{
    /// <summary>Revit's own ribbon tabs that an add-in may put panels on.</summary>
    public enum Tab
    {
        AddIns
    }
}
