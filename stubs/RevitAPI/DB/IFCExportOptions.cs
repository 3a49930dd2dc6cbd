// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.IFCExportOptions, the options of an IFC export as the add-ins set them.
namespace Autodesk.Revit.DB
{
    public class IFCExportOptions
    {
        /// <summary>The IFC schema written ("IFC2X3", "IFC4").</summary>
        public string FileVersionName { get; set; } = "IFC2X3";

        /// <summary>When set, only the elements visible in this view are exported.</summary>
        public ElementId FilterViewId { get; set; } = ElementId.InvalidElementId;
    }
}
