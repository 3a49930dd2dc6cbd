// Stand-in for the Qdraw 3D drawing library (not served): how a geometry is drawn.
namespace Qdraw
{
	public enum viewMode
	{
		C3DVIEW_WIREFRAME = 0,
		C3DVIEW_SOLID = 1,
	}
}
