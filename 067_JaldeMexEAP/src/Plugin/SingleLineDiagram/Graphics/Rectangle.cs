/*
 * Represents an axis-aligned rectangle by its extents and draws its outline into the AutoCAD
 * editor as four temporary vectors, clearing earlier temporary graphics first.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Graphics
{
    public class Rectangle : JaldeMex.EAP.Plugin.SingleLineDiagram.Graphics.Shape
    {
        // Must have an extents, or else what is the point? 
        private Extents3d _extents = new Extents3d();
        public Rectangle(Extents3d ext)
        {
            _extents = ext;
        }
        public Rectangle(Autodesk.AutoCAD.Geometry.Point3d lowerLeft
                         ,
                         Autodesk.AutoCAD.Geometry.Point3d upperRight)
        {
            _extents = new Extents3d(lowerLeft, upperRight);
        }
        public Extents3d Extents
        {
            get
            {
                return _extents;
            }
            set
            {
                _extents = value;
            }
        }
        public override void Draw(Editor ed, int color, bool bHighlight)
        {
            // Regenerating first clears temporary vectors left by earlier DrawVector calls, so
            // only this outline stays visible.
            ed.Regen();
            // The two missing corners are built with Z set to 0.0, while MinPoint and MaxPoint
            // keep their own Z.
            Autodesk.AutoCAD.Geometry.Point3d point1
                = new Autodesk.AutoCAD.Geometry.Point3d
                        (this._extents.MaxPoint.X,
                         this._extents.MinPoint.Y,
                         0.0);
            Autodesk.AutoCAD.Geometry.Point3d point3
                = new Autodesk.AutoCAD.Geometry.Point3d
                        (this._extents.MinPoint.X,
                         this._extents.MaxPoint.Y,
                         0.0);

            // Edges run from min to lower-right, max, upper-left and back to min; for extents
            // (0,0)-(4,2) the path is (0,0), (4,0), (4,2), (0,2), (0,0).
            ed.DrawVector(_extents.MinPoint, point1, color, bHighlight);
            ed.DrawVector(point1, _extents.MaxPoint, color, bHighlight);
            ed.DrawVector(_extents.MaxPoint, point3, color, bHighlight);
            ed.DrawVector(point3, _extents.MinPoint, color, bHighlight);
        }
    }

}
