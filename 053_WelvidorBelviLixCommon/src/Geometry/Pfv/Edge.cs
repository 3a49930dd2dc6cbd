/*
 * Represents an undirected edge between two distinct vertices. The constructor stores the vertices
 * in ascending X, then Y, then Z order, so Edge(a, b) and Edge(b, a) hold the same pair. Equality
 * can therefore compare Vertex1 with Vertex1 and Vertex2 with Vertex2, using Vertex's
 * tolerance-based equality.
 */
using System;

using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
namespace Welvidor.BelviLix.Common.Geometry.Pfv
{
	public class Edge : IEquatable<Edge>
	{
		private Vertex vertex1;
		private Vertex vertex2;

		public Vertex Vertex1
		{
			get { return vertex1; }
		}
		public Vertex Vertex2
		{
			get { return vertex2; }
		}

		public Vertex[] Vertices
		{
			get { return new Vertex[] { vertex1, vertex2 }; }
		}

		public Edge(Vertex vertex1, Vertex vertex2)
		{
			if (vertex1 == null)
			{
				throw new ArgumentException("vertex1 is null");
			}
			if (vertex2 == null)
			{
				throw new ArgumentException("vertex2 is null");
			}
			// Uses Vertex equality, so vertices within Vertex.CompareTolerance of each other are
			// rejected.
			if (vertex1 == vertex2)
			{
				throw new ArgumentException("vertex1 and vertex2 are equal");
			}

			// Sort vertices
			if (IsLessThan(vertex1, vertex2))
			{
				// Example: Edge((1,0,0), (0,0,0)) stores (0,0,0) as vertex1 because its X is
				// smaller.
				this.vertex1 = vertex1;
				this.vertex2 = vertex2;
			}
			else
			{
				this.vertex1 = vertex2;
				this.vertex2 = vertex1;
			}
		}

		public static bool operator ==(Edge o1, Edge o2)
		{
			// The object casts keep the null checks from calling this operator again. Two nulls
			// count as equal.
			return (object)o1 == null ? (object)o2 == null : o1.Equals(o2);
		}
		public static bool operator !=(Edge o1, Edge o2)
		{
			return !(o1 == o2);
		}

		public bool Equals(Edge o)
		{
			if ((object)this == (object)o)
				return true;
			if ((object)o == (object)null)
				return false;

			if (vertex1 != o.vertex1 || vertex2 != o.vertex2)
			{
				return false;
			}

			return true;
		}
		public override bool Equals(object o)
		{
			if (o == null)
				return false;
			if (this.GetType() != o.GetType())
				return false;

			Edge p = (Edge)o;
			return Equals(p);
		}

		public override int GetHashCode()
		{
			// XOR is symmetric, which fits the already normalised vertex order.
			return vertex1.GetHashCode() ^ vertex2.GetHashCode();
		}

		public override string ToString()
		{
			return String.Format("vertex1: ({0}), vertex2: ({1})", vertex1.ToString(), vertex2.ToString());
		}
		private bool IsLessThan(Vertex vertex1, Vertex vertex2)
		{
			if (vertex1.Point.X < vertex2.Point.X)
			{
				return true;
			}
			else if (vertex1.Point.X > vertex2.Point.X)
			{
				return false;
			}
			else if (vertex1.Point.Y < vertex2.Point.Y)
			{
				return true;
			}
			else if (vertex1.Point.Y > vertex2.Point.Y)
			{
				return false;
			}
			else if (vertex1.Point.Z < vertex2.Point.Z)
			{
				return true;
			}
			else if (vertex1.Point.Z > vertex2.Point.Z)
			{
				return false;
			}
			// Coordinates are compared exactly here, unlike in Vertex equality, and identical
			// points return true.
			return true;
		}
	}
}
