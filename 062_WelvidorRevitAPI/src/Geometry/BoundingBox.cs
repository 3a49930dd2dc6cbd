using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  /* *********************************************************************************** */
  /// <summary>
  /// An axis-aligned box given by its minimum and maximum corner.
  /// </summary>
  public class BoundingBox
  {
    /// <summary>
    /// C'tor from a Revit box; its transform is applied to the two corners.
    /// </summary>
    public BoundingBox(BoundingBoxXYZ bbox)
      : this(bbox.Transform == null ? bbox.Min : bbox.Transform.OfPoint(bbox.Min), bbox.Transform == null ? bbox.Max : bbox.Transform.OfPoint(bbox.Max))
    {
    }

    /// <summary>
    /// C'tor from two opposite corners.
    /// </summary>
    public BoundingBox(XYZ p1, XYZ p2)
    {
      MinX = System.Math.Min(p1.X, p2.X);
      MinY = System.Math.Min(p1.Y, p2.Y);
      MinZ = System.Math.Min(p1.Z, p2.Z);
      MaxX = System.Math.Max(p1.X, p2.X);
      MaxY = System.Math.Max(p1.Y, p2.Y);
      MaxZ = System.Math.Max(p1.Z, p2.Z);
    }

    public double MinX { get; set; }
    public double MinY { get; set; }
    public double MinZ { get; set; }
    public double MaxX { get; set; }
    public double MaxY { get; set; }
    public double MaxZ { get; set; }

    /// <summary>
    /// Grows the box so that it holds the other box too.
    /// </summary>
    public void Add(BoundingBox other)
    {
      MinX = System.Math.Min(MinX, other.MinX);
      MinY = System.Math.Min(MinY, other.MinY);
      MinZ = System.Math.Min(MinZ, other.MinZ);
      MaxX = System.Math.Max(MaxX, other.MaxX);
      MaxY = System.Math.Max(MaxY, other.MaxY);
      MaxZ = System.Math.Max(MaxZ, other.MaxZ);
    }

    /// <summary>
    /// True when the point lies in the box seen from above, the box grown by the tolerance.
    /// </summary>
    public bool IsPointInBoundingBoxXY(XYZ point, double tolerance = 0.0)
    {
      return point.X >= MinX - tolerance && point.X <= MaxX + tolerance && point.Y >= MinY - tolerance && point.Y <= MaxY + tolerance;
    }

    /// <summary>
    /// Grows the box to hold the other one as well.
    /// </summary>
    public void Merge(BoundingBox other)
    {
      Add(other);
    }

    /// <summary>
    /// The eight corners of the box.
    /// </summary>
    public List<XYZ> CornerPoints()
    {
      return new List<XYZ>
      {
        new XYZ(MinX, MinY, MinZ), new XYZ(MaxX, MinY, MinZ), new XYZ(MaxX, MaxY, MinZ), new XYZ(MinX, MaxY, MinZ),
        new XYZ(MinX, MinY, MaxZ), new XYZ(MaxX, MinY, MaxZ), new XYZ(MaxX, MaxY, MaxZ), new XYZ(MinX, MaxY, MaxZ),
      };
    }
  }
  /* *********************************************************************************** */
}
