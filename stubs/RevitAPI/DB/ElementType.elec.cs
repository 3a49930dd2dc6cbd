// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ElementType, its preview picture.
using System.Drawing;

namespace Autodesk.Revit.DB
{
    public partial class ElementType
    {
        /// <summary>The type's preview: the stand-in renders no model, it writes the type's name on a white picture.</summary>
        public Bitmap GetPreviewImage(Size size)
        {
            var bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 10))
            {
                graphics.Clear(System.Drawing.Color.White);
                graphics.DrawString(Name, font, Brushes.Black, 4, 4);
            }
            return bitmap;
        }
    }
}
