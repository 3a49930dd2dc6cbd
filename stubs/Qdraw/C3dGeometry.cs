// Stand-in for the Qdraw 3D drawing library (not served): a product's 3D geometry. The product-database stand-in
// holds no geometry, so there is nothing to draw.
using System;
using System.IO;

namespace Qdraw
{
	public class C3dGeometry : IDisposable
	{
		public viewMode mode { get; private set; }
		public byte[] background { get; private set; } = { 255, 255, 255 };

		public void setViewMode(viewMode mode) { this.mode = mode; }

		public void setRenderBkgColor(byte r, byte g, byte b) { background = new[] { r, g, b }; }

		/// <summary>False: an empty geometry draws no picture.</summary>
		public bool drawPng(ref MemoryStream png, short width, short height) => false;

		public C3dGmodel pictureModel { get; private set; } = new C3dGmodel();
		public bool textInRenderedMode { get; private set; }
		public double viewAngleH { get; private set; }
		public double viewAngleV { get; private set; }

		public void getPictureModel(ref C3dGmodel model) { model = pictureModel; }

		public void setPictureModel(C3dGmodel model) { pictureModel = model; }

		public void enableTextVisibilityInRenderedMode(bool on) { textInRenderedMode = on; }

		public void setViewAngle(double horizontal, double vertical) { viewAngleH = horizontal; viewAngleV = vertical; }

		public void Dispose() { }
	}
}
