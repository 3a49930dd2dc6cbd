// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ReferencePlane, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class ReferencePlane : Element
    {
        internal ReferencePlane() { }
        public XYZ BubbleEnd { get; set; } = XYZ.Zero;
        public XYZ FreeEnd { get; set; } = XYZ.BasisX;
    }
}
