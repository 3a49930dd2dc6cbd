// Stand-in for the MagiQpdSrv product-database library (not served): the axes of a drawn product diagram, to map
// pixels of the picture back to flow (x) and pressure (y).
namespace MagiQpdSrv
{
	public class CDiagram
	{
		internal float XMin, XMax, YMin, YMax;
		internal int Width, Height, Margin = 30;

		internal void SetScale(float xMin, float xMax, float yMin, float yMax, int width, int height)
		{
			XMin = xMin; XMax = xMax; YMin = yMin; YMax = yMax; Width = width; Height = height;
		}

		internal int XToPixel(float x) => Margin + (int)((x - XMin) / (XMax - XMin) * (Width - 2 * Margin));
		internal int YToPixel(float y) => Height - Margin - (int)((y - YMin) / (YMax - YMin) * (Height - 2 * Margin));

		public bool isPixelInsideDiagram(int x, int y) => x >= Margin && x <= Width - Margin && y >= Margin && y <= Height - Margin;

		public float xPixelToReal(int x) => XMin + (x - Margin) * (XMax - XMin) / (Width - 2 * Margin);

		public float yPixelToReal(int y) => YMin + (Height - Margin - y) * (YMax - YMin) / (Height - 2 * Margin);
	}
}
