// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ViewDrafting, the drafting view the schematic commands run in.
namespace Autodesk.Revit.DB
{
    public class ViewDrafting : View
    {
        internal ViewDrafting() { ViewType = ViewType.DraftingView; }
    }
}
