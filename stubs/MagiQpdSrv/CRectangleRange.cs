// Stand-in for the MagiQpd QPD engine types (not served): a range of rectangular sizes, widths and heights with their steps.
namespace MagiQpd
{
	public class CRectangleRange
	{
		public int MinWidth { get; set; }
		public int MaxWidth { get; set; }
		public int WidthStep { get; set; }
		public int MinHeight { get; set; }
		public int MaxHeight { get; set; }
		public int HeightStep { get; set; }
	}
}
