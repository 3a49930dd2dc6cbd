// Stand-in for the MagiQpdSrv product-database library (not served): a connection size, width and height in mm
// (height 0 for a round connection of diameter width).
namespace MagiQpdSrv
{
	public class CConnectionSize
	{
		public CConnectionSize() { }

		public CConnectionSize(int width, int height) { this.width = width; this.height = height; }

		public int width { get; set; }
		public int height { get; set; }

		public bool isRectangular() => height > 0;
	}
}
