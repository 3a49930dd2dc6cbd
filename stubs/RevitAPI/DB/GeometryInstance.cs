// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.GeometryInstance, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    /// <summary>An instance's geometry: its symbol's geometry placed by a transform.</summary>
    public class GeometryInstance : GeometryObject
    {
        internal readonly GeometryElement symbolGeometry = new GeometryElement();
        internal GeometryInstance() { }
        public Transform Transform { get; internal set; } = Transform.Identity;
        public GeometryElement SymbolGeometry => symbolGeometry;
        public GeometryElement GetSymbolGeometry() => symbolGeometry;
        public GeometryElement GetInstanceGeometry() => symbolGeometry.GetTransformed(Transform);
        public GeometryElement GetInstanceGeometry(Transform transform) => symbolGeometry.GetTransformed(transform);
    }
}
