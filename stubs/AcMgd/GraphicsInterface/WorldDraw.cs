// Stand-in for the AutoCAD .NET API (host not available here): the drawing context a jig draws its preview into.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    public class WorldDraw
    {
        public WorldGeometry Geometry { get; } = new WorldGeometry();
    }
}
