using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Describes a generic error
    /// </summary>
    public class GenericError : NetworkError
    {
        /// <summary>
        /// CTor.
        /// </summary>
        /// <param name="location">Location</param>
        /// <param name="handle">Handle</param>
        /// <param name="message">Message</param>
        public GenericError(Point3d location, Handle handle, string message)
            : base(location, handle, message)
        {
        }
    }
}
