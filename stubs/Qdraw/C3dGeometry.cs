// Stand-in for the Qdraw 3D drawing library (not served): a product's 3D geometry. The product-database stand-in
// holds no geometry, so there is nothing to draw; a picture model set on it is kept, and the renderer is not rebuilt.
using System;
using System.IO;

namespace Qdraw
{
	public partial class C3dGeometry : IDisposable
	{
		public viewMode mode { get; private set; }
		public byte[] background { get; private set; } = { 255, 255, 255 };

		public void setViewMode(viewMode mode) { this.mode = mode; }

		public C3dGmodel pictureModel { get; private set; } = new C3dGmodel();
		public double[] viewAngle { get; private set; } = { 0, 0 };
		public bool textVisibleInRenderedMode { get; private set; }

		public void useOriginalPictureOrigin() { }

		public void calculatePictureModel() { }

		public void enableTextVisibilityInRenderedMode(bool visible) { textVisibleInRenderedMode = visible; }

		public void setPictureModel(C3dGmodel model) { pictureModel = model; }

		public void setViewAngle(double horizontal, double vertical) { viewAngle = new[] { horizontal, vertical }; }

		public void setRenderBkgColor(byte r, byte g, byte b) { background = new[] { r, g, b }; }

		/// <summary>False: the stand-in renders no picture.</summary>
		public bool drawPng(ref MemoryStream png, short width, short height) => false;

		public void getPictureModel(ref C3dGmodel model) { model = pictureModel; }

		public void Dispose() { }
	}
}
