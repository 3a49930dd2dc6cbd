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

		public void Dispose() { }
	}
}
