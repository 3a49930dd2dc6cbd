using Qdraw;

namespace BelviLix.Plugins.BrowserControls
{
    /// <summary>
    /// A preview picture for a geometry view: the model drawn, whether it is a 3D model, and
    /// whether the view refits its zoom when the model is shown.
    /// </summary>
    public class CGeometryModel
    {
        public C3dGeometry Geometry { get; set; }

        public bool Is3dGeo { get; set; }

        public bool RestZoom { get; set; }
    }
}
