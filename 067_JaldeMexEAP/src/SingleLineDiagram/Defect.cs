/*
 * Abstract base for a defect found in a drawing: it pairs a point, the AutoCAD Handle of the
 * object involved and a text message, all set by the constructor and writable afterwards.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Windows;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using JaldeMex.EAP.Plugin.Foliotage;

namespace JaldeMex.EAP.SingleLineDiagram
{
    public abstract class Defect
    {
        private Handle _handle;

        private Point3d _location = new Point3d();

        private string _message = string.Empty;

        /// <summary>
        /// Assigns through the property setters, which store values as given with no checks, so a
        /// null message stays null despite the field's empty-string default.
        /// </summary>
        public Defect(Point3d location, Handle handle, string message)
        {
            this.Location = location;
            this.Handle = handle;
            this.Message = message;
        }

        public Point3d Location 
        {
            get { return this._location; }
            set { this._location = value; }
        }

        public Handle Handle
        {
            get { return this._handle; }
            set { this._handle = value; }
        }

        public string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }
    }
}
