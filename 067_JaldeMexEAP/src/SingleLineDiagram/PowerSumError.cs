using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Describes a power supply error
    /// </summary>
    public class PowerSumError : Defect
    {
        /// <summary>
        /// CTor.
        /// </summary>
        /// <param name="location">Location</param>
        /// <param name="handle">Handle</param>
        /// <param name="message">Message</param>
        public PowerSumError(Point3d location, Handle handle, string message)
            : base(location, handle, message)
        {
        }
    }
}
