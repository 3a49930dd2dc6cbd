// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.InternalOrigin, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class InternalOrigin : Element
    {
        internal InternalOrigin() { }
        public XYZ SharedPosition { get; internal set; } = XYZ.Zero;
    }
}
