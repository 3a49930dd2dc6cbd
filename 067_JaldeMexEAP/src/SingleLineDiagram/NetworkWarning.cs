using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Defect kind carrying only a location, a handle and a message, with no behaviour of its own.
    /// </summary>
    public class NetworkWarning : Defect
    {
        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="location"></param>
        /// <param name="handle"></param>
        /// <param name="message"></param>
        public NetworkWarning(Point3d location, Handle handle, string message) : base(location, handle, message)
        {
        }
    }
}
