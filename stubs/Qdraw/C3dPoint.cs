// Stand-in for the Qdraw 3D drawing library (not served): a point of a drawing model.
namespace Qdraw
{
	public class C3dPoint
	{
		public double x, y, z;

		public C3dPoint() { }

		public C3dPoint(double x, double y, double z) { set(x, y, z); }

		public void set(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
	}
}
