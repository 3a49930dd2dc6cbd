// Stand-in for the MagiQpd QPD engine types (not served): one rectangular size.
namespace MagiQpd
{
	public class CRectangles
	{
		public int Width { get; set; }
		public int Height { get; set; }
	}
}
