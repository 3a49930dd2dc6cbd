/*
 * Plain geometric value holders: Vector3D for points or directions, Plane with an origin, a normal
 * and optional boundary points, Placement with a location, X and Y axes and a handedness flag, and
 * CoordSystem with an origin and three axes. No member normalizes the axes or checks that they are
 * orthogonal.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BrabeRex
{
	/// <summary>
	/// The X, Y and Z coordinates of a point in 3D space or the X,Y and Z directions of a vector.
	/// </summary>
	[Serializable]
	public struct Vector3D
	{
		public double X;
		public double Y;
		public double Z;

		public Vector3D(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		/// <summary>
		/// set only forwards to SetValues.
		/// </summary>
		public void set(double x, double y, double z)
		{
			SetValues(x, y, z);
		}

		public void SetValues(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		/// <summary>
		/// Each component is tested against 1e-6 on its own, so (0.0000005, 0, 0) counts as zero
		/// but (0.000001, 0, 0) does not.
		/// </summary>
		public bool isZero()
		{
			if (Math.Abs(X) < 0.000001 && Math.Abs(Y) < 0.000001 && Math.Abs(Z) < 0.000001)
			{
				return true;
			}
			return false;
		}
	}
	[Serializable]
	public class Plane
	{
		public Point3D OrginalPt;
		public Vector3D Normal;
		public List<Point3D> BoundPts;

		/// <summary>
		/// The ref parameters are only read here. Because Vector3D is a struct, the normal is
		/// copied into the field.
		/// </summary>
		public Plane(ref Point3D pt, ref Vector3D normal)
		{
			OrginalPt = pt;
			Normal = normal;
			BoundPts = new List<Point3D>();
		}

		/// <summary>
		/// Passes its own copies of the arguments to the ref constructor, so callers can hand in
		/// values directly.
		/// </summary>
		public Plane(Point3D pt, Vector3D normal) : this(ref pt, ref normal)
		{
		}

		public Plane()
		{
			BoundPts = new List<Point3D>();
		}

		public void AddBoundPt(Point3D pt)
		{
			// BoundPts is a public field and can be set to null, so it is rebuilt as an empty list
			// before use; this lets IsboundPlane and ClearBoundPts run on a null list without
			// throwing.
			if (BoundPts == null)
			{
				BoundPts = new List<Point3D>();
			}
			BoundPts.Add(pt);
		}

		public bool IsboundPlane()
		{
			if (BoundPts == null)
			{
				BoundPts = new List<Point3D>();
			}
			return BoundPts.Count != 0;
		}

		public void ClearBoundPts()
		{
			if (BoundPts == null)
			{
				BoundPts = new List<Point3D>();
			}
			BoundPts.Clear();
		}
	}

	public struct Placement
	{
		private Point3D m_loaction;
		private Vector3D m_AxisX;
		private Vector3D m_AxisY;
		private bool m_isLeftHandCoordinate;

		public Placement(ref Point3D location, ref Vector3D axisX, ref Vector3D axisY)
		{
			m_loaction = location;
			m_AxisX = axisX;
			m_AxisY = axisY;
			// The constructor always starts with a right-handed system (false); only the
			// IsLeftHandCoordinate setter changes this.
			m_isLeftHandCoordinate = false;
		}

		public Point3D Location
		{
			get { return this.m_loaction; }
			set { this.m_loaction = value; }
		}

		public Vector3D AxisX
		{
			get { return this.m_AxisX; }
			set { this.m_AxisX = value; }
		}

		public Vector3D AxisY
		{
			get { return this.m_AxisY; }
			set { this.m_AxisY = value; }
		}

		public bool IsLeftHandCoordinate
		{
			get { return this.m_isLeftHandCoordinate; }
			set { this.m_isLeftHandCoordinate = value; }
		}
	}

	public struct CoordSystem
	{
		private Point3D m_orginalPt;
		private Vector3D m_xDir;
		private Vector3D m_yDir;
		private Vector3D m_zDir;

		public Point3D OrginalPt
		{
			get { return this.m_orginalPt; }
			set { this.m_orginalPt = value; }
		}

		public Vector3D XDir
		{
			get { return this.m_xDir; }
			set { this.m_xDir = value; }
		}

		public Vector3D YDir
		{
			get { return this.m_yDir; }
			set { this.m_yDir = value; }
		}

		public Vector3D ZDir
		{
			get { return this.m_zDir; }
			set { this.m_zDir = value; }
		}
	}
}
