using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// a base for the invalid terminal position error
    /// </summary>
    public abstract class NetworkError : Defect
    {
        /// <summary>
        /// ctor
        /// </summary>
        public NetworkError(Point3d location, Handle handle, string message) : base(location, handle, message)
        {
        }
    }

    /// <summary>
    /// Invalid terminal position error
    /// </summary>
    class TerminalPositionError : NetworkError
    {
        /// <summary>
        /// ctor
        /// </summary>
        public TerminalPositionError(Point3d location, Handle handle, string message) : base(location, handle, message)
        {            
        }
    }
}
