using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Describes a duplicate terminal error
    /// </summary>
    public class DuplicateTerminalsError : NetworkError
    {
        /// <summary>
        /// CTor.
        /// </summary>
        /// <param name="location">Location</param>
        /// <param name="handle">Handle</param>
        /// <param name="message">Message</param>
        public DuplicateTerminalsError(Point3d location, Handle handle, string message)
            : base(location, handle, message)
        {
        }
    }
}
