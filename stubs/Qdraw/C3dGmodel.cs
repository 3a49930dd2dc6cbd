// Stand-in for the Qdraw 3D drawing library (not served): a drawing model that keeps what is added to it, in order,
// for C3dGeometry to show. It draws nothing itself.
using System.Collections.Generic;

namespace Qdraw
{
	public class C3dGmodel
	{
		public List<C3dGmodelItem> items { get; } = new List<C3dGmodelItem>();
		private byte[] surfaceColor = { 255, 255, 255, 0 };

		/// <summary>The colour of the surfaces added after it.</summary>
		public void addSurfaceColor(byte r, byte g, byte b, byte alpha) { surfaceColor = new[] { r, g, b, alpha }; }

		/// <summary>A box centred on origin: length along vecX, height along vecZ, width across both.</summary>
		public void addBox(C3dPoint origin, C3dVector vecX, C3dVector vecZ, double length, double width, double height, short layer, int id)
		{
			items.Add(new C3dGmodelItem { kind = "box", points = new[] { origin }, directions = new[] { vecX, vecZ }, sizes = new[] { length, width, height }, color = surfaceColor });
		}

		/// <summary>A cylinder from basePoint along axis.</summary>
		public void addCylinder(C3dPoint basePoint, C3dVector axis, double radius, double length, short layer, int id)
		{
			items.Add(new C3dGmodelItem { kind = "cylinder", points = new[] { basePoint }, directions = new[] { axis }, sizes = new[] { radius, length }, color = surfaceColor });
		}

		public void addTextLine(C3dPoint point, C3dVector vecText, C3dVector vecSide, double textHeight, string text, byte r, byte g, byte b, short layer)
		{
			items.Add(new C3dGmodelItem { kind = "text", points = new[] { point }, directions = new[] { vecText, vecSide }, sizes = new[] { textHeight }, text = text, color = new[] { r, g, b, (byte)255 } });
		}

		public void addPolyLine(C3dPoint[] points, short layer)
		{
			items.Add(new C3dGmodelItem { kind = "polyline", points = (C3dPoint[])points.Clone(), color = new byte[] { 0, 0, 0, 255 } });
		}
	}
}
