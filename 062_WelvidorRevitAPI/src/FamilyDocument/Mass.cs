using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.FamilyDocument
{
  /* *********************************************************************************** */
  /// <summary>
  /// The form of a mass family made from outlines drawn in the project, and the levels a placed
  /// mass stands between.
  /// </summary>
  public static class Mass
  {
    /// <summary>
    /// Extrudes the closed loops of model curves upwards by the height (internal units) as solid
    /// forms of the mass family document; the family's origin is the starting point. Needs an open
    /// transaction on the family document; false when a loop gives no form.
    /// </summary>
    public static bool Create(Autodesk.Revit.DB.Document familyDocument, double height, List<List<ModelCurve>> loops, XYZ startingPoint)
    {
      if (familyDocument?.FamilyCreate == null || loops == null || loops.Count == 0 || height <= 0)
        return false;

      Transform toFamily = Transform.CreateTranslation(XYZ.Zero - new XYZ(startingPoint.X, startingPoint.Y, startingPoint.Z));
      SketchPlane plane = SketchPlane.Create(familyDocument, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero));
      foreach (List<ModelCurve> loop in loops)
      {
        ReferenceArray profile = new ReferenceArray();
        foreach (ModelCurve curve in loop)
        {
          ModelCurve copy = familyDocument.FamilyCreate.NewModelCurve(curve.GeometryCurve.CreateTransformed(toFamily), plane);
          profile.Append(copy.GeometryCurve.Reference ?? new Reference(copy));
        }
        if (profile.Size == 0 || familyDocument.FamilyCreate.NewExtrusionForm(true, profile, new XYZ(0, 0, height)) == null)
          return false;
      }
      return true;
    }

    /// <summary>
    /// The levels a placed mass stands between: the bottom level is the highest at or below its
    /// bottom, the top level the highest at or below its top; the offsets from them are in
    /// millimetres. 0 on success, 1 when the mass has no extent, 2 when no level lies below it.
    /// </summary>
    public static int DetermineLevelsAndOffsets(FamilyInstance mass, List<Level> levels, out Level topLevel, out Level bottomLevel, out double topOffset, out double bottomOffset)
    {
      topLevel = null;
      bottomLevel = null;
      topOffset = 0;
      bottomOffset = 0;

      BoundingBoxXYZ box = mass?.get_BoundingBox(null);
      if (box == null)
        return 1;

      List<Level> sorted = levels.Where(l => l != null).OrderBy(l => l.Elevation).ToList();
      bottomLevel = sorted.LastOrDefault(l => l.Elevation <= box.Min.Z + 1e-9) ?? sorted.FirstOrDefault();
      topLevel = sorted.LastOrDefault(l => l.Elevation <= box.Max.Z + 1e-9) ?? bottomLevel;
      if (bottomLevel == null)
        return 2;

      bottomOffset = Math.Round(UnitUtils.ConvertFromInternalUnits(box.Min.Z - bottomLevel.Elevation, UnitTypeId.Millimeters), 1);
      topOffset = Math.Round(UnitUtils.ConvertFromInternalUnits(box.Max.Z - topLevel.Elevation, UnitTypeId.Millimeters), 1);
      return 0;
    }
  }
  /* *********************************************************************************** */
}
