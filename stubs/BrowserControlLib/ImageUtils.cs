// Stand-in for the BrowserControlLib product view controls (not served): image helpers.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BrowserControlLib.Utils
{
	public static class ImageUtils
	{
		/// <summary>The image scaled to fit width x height, centered on the background colour.</summary>
		public static Bitmap CreateResizedBitmap(Image image, int width, int height, Color background)
		{
			var bitmap = new Bitmap(width, height);
			using (var g = Graphics.FromImage(bitmap))
			{
				g.Clear(background);
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				float scale = System.Math.Min((float)width / image.Width, (float)height / image.Height);
				int w = (int)(image.Width * scale), h = (int)(image.Height * scale);
				g.DrawImage(image, (width - w) / 2, (height - h) / 2, w, h);
			}
			return bitmap;
		}
	}
}
