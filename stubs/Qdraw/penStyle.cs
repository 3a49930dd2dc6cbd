// Stand-in for the Qdraw 3D drawing library (not served): a pen's line style.
namespace Qdraw
{
	public enum penStyle
	{
		Solid,
		Dash
	}
}
