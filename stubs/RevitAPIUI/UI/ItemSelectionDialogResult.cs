// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.ItemSelectionDialogResult, written from the add-ins' calls.
namespace Autodesk.Revit.UI
{
    public enum ItemSelectionDialogResult
    {
        Confirmed,
        Canceled
    }
}
