// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ViewSection, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class ViewSection : View
    {
        internal ViewSection() { ViewType = ViewType.Section; }
    }
}
