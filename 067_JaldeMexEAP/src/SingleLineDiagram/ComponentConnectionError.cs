using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Describes an error with component connection
    /// </summary>
    public class ComponentConnectionError : NetworkError
    {
        /// <summary>
        /// CTor.
        /// </summary>
        /// <param name="location">Location</param>
        /// <param name="handle">Handle</param>
        /// <param name="message">Message</param>
        public ComponentConnectionError(Point3d location, Handle handle, string message)
            : base(location, handle, message)
        {
        }
    }
}
