/*
 * Wraps an XYZ point so that two vertices are equal when their points lie within a tolerance
 * shared by all vertices. That static CompareTolerance starts unset and must be given a value of
 * zero or more before distinct vertices are compared, or its getter throws.
 */
using System;

using Autodesk.Revit.DB;
namespace Welvidor.BelviLix.Common.Geometry.Pfv
{
	public class Vertex : IEquatable<Vertex>
	{
		/// <summary>
		/// A value of -1 marks the tolerance as not yet set.
		/// </summary>
		private static double compareTolerance = -1.0;

		private XYZ point;

		public Vertex(XYZ point)
		{
			if (point == null)
			{
				throw new ArgumentException("point is null");
			}
			this.point = point;
		}

		public static double CompareTolerance
		{
			get
			{
				if (compareTolerance < 0)
				{
					throw new InvalidOperationException(
						"CompareTolerance field must be set to a value that correctly represents the magnitude of coordinates used");
				}

				return compareTolerance;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentException("Invalid value (must be zero or positive).");
				}
				compareTolerance = value;
			}
		}

		public XYZ Point
		{
			get
			{
				return point;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("value is null");
				}
				this.point = value;
			}
		}

		public static bool operator ==(Vertex o1, Vertex o2)
		{
			return o1.Equals(o2);
		}
		public static bool operator !=(Vertex o1, Vertex o2)
		{
			return !o1.Equals(o2);
		}

		public bool Equals(Vertex o)
		{
			if ((object)this == (object)o)
				return true;
			if ((object)o == (object)null)
				return false;

			// Example with tolerance 0.001: (0,0,0) and (0,0,0.0005) are equal, while (0,0,0) and
			// (0,0,0.002) are not.
			if (point.DistanceTo(o.point) > CompareTolerance)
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

			Vertex p = (Vertex)o;
			return Equals(p);
		}

		public override int GetHashCode()
		{
			// Truncates each coordinate to int and XORs the results. For example, (1.7, 2.2, 0.4)
			// hashes as 1 ^ 2 ^ 0 = 3.
			return (int)point.X ^ (int)point.Y ^ (int)point.Z;
		}

		public override string ToString()
		{
			return point.ToString();
		}
	}
}
