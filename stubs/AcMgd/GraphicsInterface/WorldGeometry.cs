// Stand-in for the AutoCAD .NET API (host not available here): the preview geometry of a drag. There is no screen here, so drawing shows nothing.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public class WorldGeometry : System.IDisposable
    {
        public bool Draw(Entity entity) => true;
        public bool PushModelTransform(Matrix3d transform) => true;
        public bool PopModelTransform() => true;
        public void Dispose() { }
    }
}
