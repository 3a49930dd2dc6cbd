// Stand-in for the Qdraw 3D drawing library (not served): a direction of a drawing model, or a translation.
namespace Qdraw
{
	public class C3dVector
	{
		public double x, y, z;

		public void set(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
	}
}
