// Stand-in for the Qdraw 3D drawing library (not served): the pens a model draws with.
namespace Qdraw
{
	public enum penNmb
	{
		pen1 = 1,
		pen2,
		pen3
	}
}
