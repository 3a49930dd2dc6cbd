// Stand-in for the Qdraw 3D drawing library (not served): how a geometry is drawn.
namespace Qdraw
{
	public enum viewMode
	{
		C3DVIEW_WIREFRAME = 0,
		C3DVIEW_SOLID = 1,
		modeWire = C3DVIEW_WIREFRAME,
		WIREFRAME = C3DVIEW_WIREFRAME,
		modeSolid = C3DVIEW_SOLID,
		SHADED = C3DVIEW_SOLID,
		SHADED_DIMENSIONED,
		modeSymbol,
		TOP,
		viewSide,
		oneSHView,
		OTHER3D,
		VM_3D,
		Perspective,
	}
}
