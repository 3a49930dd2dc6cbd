// Stand-in for the Qdraw 3D drawing library (not served): the direction a model is viewed from.
namespace Qdraw
{
	public enum ModelShowView
	{
		Front = 0,
		Top = 1,
		Left = 2,
		Iso = 3,
	}
}
