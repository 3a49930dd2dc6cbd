// Stand-in for the MagiQpdSrv product-database library (not served): draws a curve diagram as PNG with GDI+.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace MagiQpdSrv
{
	internal static class DiagramDrawer
	{
		internal static bool Draw(ref CDiagram diagram, ref MemoryStream png, float xMax, float yMax, Func<float, float> curve, int width, int height, float? pointX = null, float? pointY = null)
		{
			if (width < 80 || height < 80) { width = Math.Max(width, 80); height = Math.Max(height, 80); }
			diagram = diagram ?? new CDiagram();
			diagram.SetScale(0, xMax, 0, yMax, width, height);
			using (var bitmap = new Bitmap(width, height))
			using (var g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				g.DrawRectangle(Pens.Gray, diagram.Margin, diagram.Margin, width - 2 * diagram.Margin, height - 2 * diagram.Margin);
				PointF? last = null;
				for (int i = 0; i <= 50; i++)
				{
					float x = xMax * i / 50;
					var p = new PointF(diagram.XToPixel(x), diagram.YToPixel(Math.Min(curve(x), yMax)));
					if (last.HasValue) g.DrawLine(Pens.Blue, last.Value, p);
					last = p;
				}
				if (pointX.HasValue && pointY.HasValue)
					g.FillEllipse(Brushes.Red, diagram.XToPixel(pointX.Value) - 3, diagram.YToPixel(pointY.Value) - 3, 6, 6);
				png = png ?? new MemoryStream();
				bitmap.Save(png, ImageFormat.Png);
				png.Position = 0;
			}
			return true;
		}
	}
}
