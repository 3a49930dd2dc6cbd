// Stand-in for the Qdraw 3D drawing library (not served): a drawing model that keeps what is added to it, in order,
// for C3dGeometry to show, with its bounding box and a translation. It draws nothing itself.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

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

		/// <summary>A filled rectangle in the model's plane, from one corner to the other.</summary>
		public void addRectangle(double x0, double y0, double x1, double y1, Color color)
		{
			items.Add(new C3dGmodelItem { kind = "rectangle", points = new[] { new C3dPoint(x0, y0, 0), new C3dPoint(x1, y1, 0) }, color = new[] { color.R, color.G, color.B, color.A } });
		}

		/// <summary>A black text in the model's plane, its foot at (x, y).</summary>
		public void addText(string text, double x, double y, double height)
		{
			items.Add(new C3dGmodelItem { kind = "text", points = new[] { new C3dPoint(x, y, 0), new C3dPoint(x, y + height, 0) }, sizes = new[] { height }, text = text, color = new byte[] { 0, 0, 0, 255 } });
		}

		/// <summary>The corners of the box round all items' points; (0,0,0) twice for an empty model.</summary>
		public void getBoundingBox(ref C3dPoint min, ref C3dPoint max)
		{
			min = new C3dPoint(); max = new C3dPoint();
			var points = items.SelectMany(i => i.points).ToList();
			if (points.Count == 0) return;
			min.set(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z));
			max.set(points.Max(p => p.x), points.Max(p => p.y), points.Max(p => p.z));
		}

		public void move(C3dVector v)
		{
			foreach (var p in items.SelectMany(i => i.points).Distinct()) p.set(p.x + v.x, p.y + v.y, p.z + v.z);
		}
	}
}
