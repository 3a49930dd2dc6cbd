namespace Welvidor.RevitAPI.Element
{
  public static class SolidHelper
  {
    /// <summary>
    /// Multiplying by 304.8 converts feet to millimetres, so 2 ft becomes 609.6 mm.
    /// </summary>
    private static double feet_to_mm(double value)
    {
      return value * Common.Utility.knFeetToMM;
    }

    /// <summary>
    /// converts mm value to internal aka feet
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static double mm_to_feet(double value)
    {
      // Dividing by 304.8 converts millimetres to feet, so 1000 mm becomes about 3.2808 ft.
      return value / Common.Utility.knFeetToMM;
    }

    /// <summary>
    /// Create Solid from bounding box
    /// </summary>
    /// <param name="bbox_ft"></param>
    /// <param name="bboxCS_ft"></param>
    /// <returns></returns>
    private static Autodesk.Revit.DB.Solid CreateSolidFromBox(Geometry.BoundingBox bbox_ft, Geometry.CoordinateSystem bboxCS_ft)
    {
      if (bbox_ft == null)
        throw new System.ArgumentException("bbox_ft is nul");

      var p1 = new Autodesk.Revit.DB.XYZ(bbox_ft.MinX, bbox_ft.MinY, bbox_ft.MinZ);
      var p2 = new Autodesk.Revit.DB.XYZ(bbox_ft.MinX, bbox_ft.MinY, bbox_ft.MaxZ);
      var p3 = new Autodesk.Revit.DB.XYZ(bbox_ft.MinX, bbox_ft.MaxY, bbox_ft.MaxZ);
      var p4 = new Autodesk.Revit.DB.XYZ(bbox_ft.MinX, bbox_ft.MaxY, bbox_ft.MinZ);
      var vec = Autodesk.Revit.DB.XYZ.BasisX;
      var height_ft = bbox_ft.MaxX - bbox_ft.MinX;

      // With a coordinate system, the profile corners and the extrusion direction are both moved
      // into world space, so the box can end up rotated. Without one, the box stays axis-aligned.
      if (bboxCS_ft != null)
      {
        p1 = bboxCS_ft.TransformFrom.OfPoint(p1);
        p2 = bboxCS_ft.TransformFrom.OfPoint(p2);
        p3 = bboxCS_ft.TransformFrom.OfPoint(p3);
        p4 = bboxCS_ft.TransformFrom.OfPoint(p4);
        vec = bboxCS_ft.TransformFrom.OfVector(vec);
      }

      Autodesk.Revit.DB.Solid result = null;
      try
      {
        var lst = new System.Collections.Generic.List<Autodesk.Revit.DB.Curve>();
        lst.Add(Autodesk.Revit.DB.Line.CreateBound(p1, p2));
        lst.Add(Autodesk.Revit.DB.Line.CreateBound(p2, p3));
        lst.Add(Autodesk.Revit.DB.Line.CreateBound(p3, p4));
        // The four lines must join end to end in this order to form one closed loop for
        // CurveLoop.Create.
        lst.Add(Autodesk.Revit.DB.Line.CreateBound(p4, p1));

        result = Autodesk.Revit.DB.GeometryCreationUtilities.CreateExtrusionGeometry(
          new System.Collections.Generic.List<Autodesk.Revit.DB.CurveLoop>() { Autodesk.Revit.DB.CurveLoop.Create(lst) }
          , vec
          , height_ft);
      }
      catch (System.Exception)
      {
        result = null;
      }

      return result;
    }

    /// <summary>
    /// Retruns trues if point_ft is inside the solid given with soldi or false otherwise
    /// </summary>
    /// <param name="solid"></param>
    /// <param name="point_ft"></param>
    /// <param name="tolerance_ft"> a vellue that used to set a dmall cube around the point, this value depends on the context of using and required precision</param>
    /// <returns></returns>
    private static bool IsPointInsideSolid(Autodesk.Revit.DB.Solid solid, Autodesk.Revit.DB.XYZ point_ft, double tolerance_ft)
    {
      if (!IsValidSolid(solid))
        return false;

      if (point_ft == null)
        throw new System.ArgumentException("point_ft is nul");

      // The tolerance must be above 0.001 mm, about 3.28e-6 ft. Smaller cubes would add too little
      // volume to compare.
      if (tolerance_ft <= mm_to_feet(0.001))
        throw new System.ArgumentException("tolerance_ft is too smal");

      // Half of the edge length, so the box spans -hs_ft to +hs_ft around the origin before it is
      // moved to the point.
      var hs_ft = tolerance_ft / 2.0f;

      var smallSolid = CreateSolidFromBox(
        new Geometry.BoundingBox(new Autodesk.Revit.DB.XYZ(-hs_ft, -hs_ft, -hs_ft), new Autodesk.Revit.DB.XYZ(hs_ft, hs_ft, hs_ft))
        , new Geometry.CoordinateSystem(point_ft, Autodesk.Revit.DB.XYZ.BasisX, Autodesk.Revit.DB.XYZ.BasisY, Autodesk.Revit.DB.XYZ.BasisZ));

      if (!IsValidSolid(smallSolid))
        return false;

      var unionSolid = SolidsOr(solid, smallSolid);

      if (!IsValidSolid(unionSolid))
        return false;

      // The cube counts as absorbed when the union adds less than half of the cube's volume, so
      // rounding in the recomputed volume does not matter.
      if (GetSolidVolume(unionSolid) - GetSolidVolume(solid) > GetSolidVolume(smallSolid) / 2.0)
        return false;

      return true;
    }

    /// <summary>
    /// Retruns trues if point_ft is inside any solid given with soldi or false otherwise
    /// </summary>
    /// <param name="solids"></param>
    /// <param name="point_ft"></param>
    /// <param name="tolerance_ft"> a vellue that used to set a dmall cube around the point, this value depends on the context of using and required precision</param>
    /// <returns></returns>
    public static bool IsPointInsideSolids(System.Collections.Generic.IEnumerable<Autodesk.Revit.DB.Solid> solids, Autodesk.Revit.DB.XYZ point_ft, double tolerance_ft)
    {
      // A null collection counts as "not inside" rather than an error. An empty one also gives
      // false.
      if (solids == null)
        return false;

      foreach (var solid in solids)
      {
        // Stops at the first solid that contains the point. Invalid solids in the collection give
        // false and are passed over.
        if (IsPointInsideSolid(solid, point_ft, tolerance_ft))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Check if element is valid, not nul 
    /// </summary>
    /// <param name="solid"></param>
    /// <returns></returns>
    public static bool IsValidSolid(Autodesk.Revit.DB.Solid solid)
    {
      if (solid == null)
        return false;

      var faces = solid.Faces;
      // A solid with no faces is treated as invalid, so empty results of Boolean operations are
      // rejected here.
      if (faces == null || faces.Size <= 0)
        return false;

      return true;
    }

    /// <summary>
    /// Returns Volume of solid in feet
    /// </summary>
    /// <param name="solid"></param>
    /// <returns></returns>
    public static double GetSolidVolume(Autodesk.Revit.DB.Solid solid)
    {
      if (!IsValidSolid(solid))
        return 0.0;

      double volume = 0.0;
      try
      {
        // Reading Volume can throw for degenerate geometry. That case is reported as zero volume.
        volume = solid.Volume;
      }
      catch (Autodesk.Revit.Exceptions.InvalidOperationException)
      {
        return 0.0;
      }

      if (volume < 0.0)//Negative volume is an indication that the solid is invalid
        volume = 0.0;

      return volume;
    }

    /// <summary>
    /// Intersects two solids, returns new solid as result of intersect operation
    /// </summary>
    /// <param name="s1"></param>
    /// <param name="s2"></param>
    /// <returns></returns>
    public static Autodesk.Revit.DB.Solid SolidsAnd(Autodesk.Revit.DB.Solid s1, Autodesk.Revit.DB.Solid s2)
    {
      if (s1 == null)
        throw new System.ArgumentException("s1 is nul");

      if (s2 == null)
        throw new System.ArgumentException("s2 is nul");

      Autodesk.Revit.DB.Solid result = null;

      try
      {
        // Any exception from the Boolean operation, or an empty result, comes back as null, so
        // callers must check for null.
        result = Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(s1, s2, Autodesk.Revit.DB.BooleanOperationsType.Intersect);
      }
      catch (System.Exception)
      {
        result = null;
      }

      if (!IsValidSolid(result))
        return null;

      return result;
    }

    /// <summary>
    /// Merge two solids into one returns new solid as result of union operation
    /// </summary>
    /// <param name="s1"></param>
    /// <param name="s2"></param>
    /// <returns></returns>
    public static Autodesk.Revit.DB.Solid SolidsOr(Autodesk.Revit.DB.Solid s1, Autodesk.Revit.DB.Solid s2)
    {
      if (s1 == null)
        throw new System.ArgumentException("s1 is nul");

      if (s2 == null)
        throw new System.ArgumentException("s2 is nul");

      Autodesk.Revit.DB.Solid result = null;

      try
      {
        // Returns null, not an exception, on failure or an empty union.
        result = Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(s1, s2, Autodesk.Revit.DB.BooleanOperationsType.Union);
      }
      catch (System.Exception)
      {
        result = null;
      }

      if (!IsValidSolid(result))
        return null;

      return result;
    }
  }
}
