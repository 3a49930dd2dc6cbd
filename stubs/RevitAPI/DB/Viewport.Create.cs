// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Viewport, placing a view on a sheet.
namespace Autodesk.Revit.DB
{
    public partial class Viewport
    {
        public static Viewport Create(Document document, ElementId viewSheetId, ElementId viewId, XYZ point)
            => document.AddElement(new Viewport { SheetId = viewSheetId, ViewId = viewId, OwnerViewId = viewSheetId });
    }
}
