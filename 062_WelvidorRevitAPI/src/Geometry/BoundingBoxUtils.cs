using System.Collections.Generic;

namespace Welvidor.RevitAPI.Geometry
{
  /* *********************************************************************************** */
  /// <summary>
  /// Bounding box functions.
  /// </summary>
  public static class BoundingBoxUtils
  {
    /// <summary>
    /// The box around the elements as shown in the view, or null when none of them has a box there.
    /// </summary>
    public static BoundingBox BoundingBoxOfElements(Autodesk.Revit.DB.View view, List<Autodesk.Revit.DB.Element> elements)
    {
      BoundingBox result = null;
      foreach (var element in elements)
      {
        var bbox = element?.get_BoundingBox(view);
        if (bbox == null)
          continue;

        var box = new BoundingBox(bbox);
        if (result == null)
          result = box;
        else
          result.Add(box);
      }
      return result;
    }
  }
  /* *********************************************************************************** */
}
