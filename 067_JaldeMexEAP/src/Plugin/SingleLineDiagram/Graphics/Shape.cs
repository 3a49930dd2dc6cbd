/*
 * Abstract base for shapes drawn through the AutoCAD editor; the shorter Draw overloads default to
 * color 1 and no highlight, then reach the subclass's three-argument Draw.
 */
using Autodesk.AutoCAD.EditorInput;

namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Graphics
{
    public abstract class Shape
    {
        public void Draw(Editor ed)
        {
            Draw(ed, 1);
        }
        public void Draw(Editor ed, int color)
        {
            Draw(ed, color, false);
        }
        public abstract void Draw(Editor ed, int color, bool bHighlight);
    }
}
