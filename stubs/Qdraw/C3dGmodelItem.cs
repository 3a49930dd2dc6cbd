// Stand-in for the Qdraw 3D drawing library (not served): one thing added to a drawing model, as it was given.
namespace Qdraw
{
	public class C3dGmodelItem
	{
		/// <summary>"box", "cylinder", "text" or "polyline".</summary>
		public string kind;
		public C3dPoint[] points;
		public C3dVector[] directions;
		public double[] sizes;
		public string text;
		/// <summary>Red, green, blue and alpha the item is drawn in.</summary>
		public byte[] color;
	}
}
