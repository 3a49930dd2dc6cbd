using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// Element functions.
  /// </summary>
  public static partial class ElementExtensions
  {
    /// <summary>
    /// The element's category as a built-in category number, or INVALID when it has none.
    /// </summary>
    public static int CategoryOf(this Autodesk.Revit.DB.Element element)
    {
      var category = element.Category;
      return category == null ? (int)BuiltInCategory.INVALID : category.Id.IntegerValue;
    }

    /// <summary>
    /// The element's category id value, or INVALID when it has none.
    /// </summary>
    public static long CategoryOf64(this Autodesk.Revit.DB.Element element)
    {
      var category = element.Category;
      return category == null ? (long)BuiltInCategory.INVALID : category.Id.Value;
    }

    /// <summary>
    /// The element's category id value as int32, or INVALID when it has none.
    /// </summary>
    public static int CategoryOf32(this Autodesk.Revit.DB.Element element)
    {
      return (int)element.CategoryOf64();
    }

    /// <summary>
    /// True for instances, false for element types.
    /// </summary>
    public static bool IsInstance(this Autodesk.Revit.DB.Element element)
    {
      return !(element is ElementType);
    }

    /// <summary>
    /// The element's level, or null when it has none.
    /// </summary>
    public static Level Level(this Autodesk.Revit.DB.Element element)
    {
      var levelId = element.LevelId;
      if (levelId == null || levelId == ElementId.InvalidElementId)
        return null;

      return element.Document.GetElement(levelId) as Level;
    }

    /// <summary>
    /// The element's insertion point, or null when it is not placed by a point.
    /// </summary>
    public static XYZ LocationPoint(this Autodesk.Revit.DB.Element element)
    {
      var location = element.Location as Autodesk.Revit.DB.LocationPoint;
      return location?.Point;
    }

    /// <summary>
    /// The element's geometry objects: the curve of a curve element, else its model geometry.
    /// </summary>
    public static System.Collections.Generic.List<GeometryObject> GetGeometry(this Autodesk.Revit.DB.Element element)
    {
      var result = new System.Collections.Generic.List<GeometryObject>();
      if (element is CurveElement curveElement && curveElement.GeometryCurve != null)
        result.Add(curveElement.GeometryCurve);
      else
        result.AddRange(element.get_Geometry(new Options()));
      return result;
    }

    /// <summary>
    /// The box around all the geometry objects' boxes (solids and curve ends), or null when there is none.
    /// </summary>
    public static BoundingBoxXYZ GetBoundingBox(this System.Collections.Generic.List<GeometryObject> geometry)
    {
      var points = new System.Collections.Generic.List<XYZ>();
      foreach (var geometryObject in geometry)
      {
        if (geometryObject is Solid solid && solid.Volume > 0)
        {
          var box = solid.GetBoundingBox();
          points.Add(box.Min);
          points.Add(box.Max);
        }
        else if (geometryObject is Curve curve)
        {
          points.Add(curve.GetEndPoint(0));
          points.Add(curve.GetEndPoint(1));
        }
      }

      if (points.Count == 0)
        return null;
      return new BoundingBoxXYZ
      {
        Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
        Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)),
      };
    }

    /// <summary>
    /// Places a family instance on the level (the point is relative to the level's elevation).
    /// </summary>
    public static FamilyInstance NewFamilyInstance(this Document document, XYZ location, FamilySymbol symbol, Level level, Autodesk.Revit.DB.Structure.StructuralType structuralType)
    {
      return document.Create.NewFamilyInstance(location, symbol, level, structuralType);
    }

    /// <summary>
    /// The element's id across documents: its unique id with its project's id, or with none for
    /// the local document's scope.
    /// </summary>
    public static ObjectId GetObjectId(this Autodesk.Revit.DB.Element element, ObjectIdScope scope = ObjectIdScope.Project)
    {
      string projectId = scope == ObjectIdScope.LocalDoc ? string.Empty : element.Document?.ProjectInformation?.UniqueId;
      return new ObjectId(projectId, element.UniqueId);
    }

    /// <summary>
    /// The connectors of a family instance's MEP model or of an MEP curve; null for other elements.
    /// </summary>
    public static ConnectorManager ConnectorManager(this Autodesk.Revit.DB.Element element)
    {
      return (element as FamilyInstance)?.MEPModel?.ConnectorManager ?? (element as MEPCurve)?.ConnectorManager;
    }

    /// <summary>
    /// The space the instance stands in; false when there is none.
    /// </summary>
    public static bool TryGetSpace(this FamilyInstance instance, out Autodesk.Revit.DB.Mechanical.Space space)
    {
      space = instance?.Space;
      return space != null;
    }

    /// <summary>
    /// True for an id that names an element.
    /// </summary>
    public static bool IsValidId(this ElementId id)
    {
      return id != null && id != ElementId.InvalidElementId;
    }

    /// <summary>
    /// True when no view template governs the view.
    /// </summary>
    public static bool NotControlledByTemplate(this Autodesk.Revit.DB.View view)
    {
      return view.ViewTemplateId == null || view.ViewTemplateId == ElementId.InvalidElementId;
    }
  }
  /* *********************************************************************************** */
}
