using BrabeRex;
using Qdraw;

namespace BelviLix.Plugins.BrowserControls
{
    /// <summary>The preview of one section steel: its plan (2D) and 3D models.</summary>
    public class CSteelGeometry
    {
        public C3dGeometry Geometry3D = new C3dGeometry();

        public C3dGeometry Geometry2D = new C3dGeometry();

        public SHSteel ShSteel { get; set; }

        public bool RestZoom { get; set; }
    }
}
