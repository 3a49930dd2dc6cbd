// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FolderItemInfo, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class FolderItemInfo
    {
        public FolderItemInfo(ElementId elementId, string name) { ElementId = elementId; Name = name; }
        public ElementId ElementId { get; }
        public string Name { get; }
    }
}
