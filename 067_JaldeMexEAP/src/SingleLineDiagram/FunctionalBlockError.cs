using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Describes an error in functional block
    /// </summary>
    public class FunctionalBlockError : NetworkError
    {
        /// <summary>
        /// CTor.
        /// </summary>
        /// <param name="location">Location</param>
        /// <param name="handle">Handle</param>
        /// <param name="message">Message</param>
        public FunctionalBlockError(Point3d location, Handle handle, string message)
            : base(location, handle, message)
        {
        }
    }
}
