/*
 * Holds a triangle of three Vertex objects and its unit normal, and never exists in a degenerate
 * state. The constructor throws for a null vertex, for any two vertices equal within
 * Vertex.CompareTolerance, and for points that yield no normal. Move and Edges build new objects
 * from the stored vertices.
 */
using System;

using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
namespace Welvidor.BelviLix.Common.Geometry.Pfv
{
	public class Triangle
	{
		private Vertex vertex1;
		private Vertex vertex2;
		private Vertex vertex3;
		private XYZ normal;

		public Triangle(Vertex vertex1, Vertex vertex2, Vertex vertex3)
		{
			if (vertex1 == null)
			{
				throw new ArgumentException("vertex1 is null");
			}
			if (vertex2 == null)
			{
				throw new ArgumentException("vertex2 is null");
			}
			if (vertex3 == null)
			{
				throw new ArgumentException("vertex3 is null");
			}
			// Vertex equality needs CompareTolerance to be set, or this comparison throws
			// InvalidOperationException.
			if (vertex1 == vertex2 || vertex2 == vertex3 || vertex3 == vertex1)
			{
				throw new ArgumentException("Triangle is empty");
			}

			this.vertex1 = vertex1;
			this.vertex2 = vertex2;
			this.vertex3 = vertex3;

			this.normal = CalculateNormal();
			// Catches collinear points, which pass the pairwise test but give a zero cross
			// product.
			if (normal == null || normal.IsZeroLength())
			{
				throw new ArgumentException("normal is null or zero length");
			}
		}

		public Vertex Vertex1
		{
			get { return vertex1; }
		}
		public Vertex Vertex2
		{
			get { return vertex2; }
		}
		public Vertex Vertex3
		{
			get { return vertex3; }
		}

		public Vertex[] Vertices
		{
			get { return new Vertex[] { vertex1, vertex2, vertex3 }; }
		}

		public XYZ Normal
		{
			get { return normal; }
		}

		/// <summary>
		/// New Edge objects are built on every read, and each Edge sorts its own two vertices.
		/// </summary>
		public Edge[] Edges
		{
			get
			{
				return new Edge[]{
					new Edge(vertex1, vertex2),
					new Edge(vertex2, vertex3),
					new Edge(vertex3, vertex1)
                };
			}
		}

		public Triangle Move(XYZ moveBy)
		{
			if (moveBy == null)
			{
				throw new ArgumentException("moveBy is null");

			}
			// Goes through the constructor, so the moved triangle is checked again and its normal
			// recomputed.
			Triangle newTriangle = new Triangle(new Vertex(Vertex1.Point + moveBy), new Vertex(Vertex2.Point + moveBy), new Vertex(Vertex3.Point + moveBy));
			return newTriangle;
		}

		/// <summary>
		/// Calculates the normal from the vertices.
		/// Can return null if there are not valid vertices.
		/// </summary>
		/// <returns></returns>
		protected XYZ CalculateNormal()
		{
			// Cross product between vectors: (vertex1 - vertex2) and (vertex3 - vertex2) gives the normal
			XYZ v1 = vertex1.Point - vertex2.Point;
			// Example: vertex1 (1,0,0), vertex2 (0,0,0) and vertex3 (0,1,0) give (1,0,0) × (0,1,0)
			// = (0,0,1). Swapping vertex1 and vertex3 flips the normal.
			XYZ v2 = vertex3.Point - vertex2.Point;
			if (v1 == null || v1.IsZeroLength())
			{
				return null;
			}
			if (v2 == null || v2.IsZeroLength())
			{
				return null;
			}

			// Trying to normalize parallel vectors would result a null reference exception
			XYZ n = v1.CrossProduct(v2);
			if (n == null || n.IsZeroLength())
			{
				return null;
			}

			n = n.Normalize();
			return n;
		}
	}
}
