// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.GeometryInstance, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class GeometryInstance : GeometryObject
    {
        internal readonly GeometryElement symbolGeometry = new GeometryElement();
        internal GeometryInstance() { }
        public Transform Transform { get; internal set; } = Transform.Identity;
        public GeometryElement SymbolGeometry => symbolGeometry;
        public GeometryElement GetInstanceGeometry(Transform transform) => symbolGeometry.GetTransformed(transform);
    }
}
