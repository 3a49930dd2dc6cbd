// Stand-in for the Qdraw 3D drawing library (not served): a drawing model kept as coloured
// rectangles and texts in memory, with its bounding box and a translation.
using System.Collections.Generic;
using System.Drawing;

namespace Qdraw
{
	public class C3dGmodel
	{
		public class Item
		{
			public double x0, y0, x1, y1, z;
			public Color color;
			public string text;
		}

		public List<Item> items { get; } = new List<Item>();

		public void addRectangle(double x0, double y0, double x1, double y1, Color color)
		{
			items.Add(new Item { x0 = x0, y0 = y0, x1 = x1, y1 = y1, color = color });
		}

		public void addText(string text, double x, double y, double height)
		{
			items.Add(new Item { x0 = x, y0 = y, x1 = x, y1 = y + height, text = text, color = Color.Black });
		}

		/// <summary>The corners of the box round all items; (0,0,0) twice for an empty model.</summary>
		public void getBoundingBox(ref C3dPoint min, ref C3dPoint max)
		{
			min = new C3dPoint(); max = new C3dPoint();
			bool first = true;
			foreach (var it in items)
			{
				double ax = System.Math.Min(it.x0, it.x1), bx = System.Math.Max(it.x0, it.x1);
				double ay = System.Math.Min(it.y0, it.y1), by = System.Math.Max(it.y0, it.y1);
				if (first) { min.set(ax, ay, it.z); max.set(bx, by, it.z); first = false; continue; }
				min.set(System.Math.Min(min.x, ax), System.Math.Min(min.y, ay), System.Math.Min(min.z, it.z));
				max.set(System.Math.Max(max.x, bx), System.Math.Max(max.y, by), System.Math.Max(max.z, it.z));
			}
		}

		public void move(C3dVector v)
		{
			foreach (var it in items) { it.x0 += v.x; it.x1 += v.x; it.y0 += v.y; it.y1 += v.y; it.z += v.z; }
		}
	}
}
