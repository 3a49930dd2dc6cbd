using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Annotation
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// A dimension between two points of a view, made from two references.
  /// </summary>
  public class DimensionInstance
  {
    private readonly Document document;
    private readonly XYZ point1;
    private readonly XYZ point2;

    public DimensionInstance(Document document, XYZ point1, XYZ point2)
    {
      this.document = document;
      this.point1 = point1;
      this.point2 = point2;
    }

    /// <summary>
    /// The dimension made, or null.
    /// </summary>
    public Dimension Dimension { get; private set; }

    /// <summary>
    /// Makes a linear dimension of the references along the two points, with the named dimension type when
    /// the document has one. False when Revit refuses it.
    /// </summary>
    public bool CreateLinear(Autodesk.Revit.DB.View view, ReferenceArray references, DimensionStyleType styleType, string typeName, string arrowTypeName)
    {
      return Create(view, references, styleType, typeName);
    }

    /// <summary>
    /// Makes an angular dimension of the references (two lines) at the two points. False when Revit refuses it.
    /// </summary>
    public bool CreateAngular(Autodesk.Revit.DB.View view, ReferenceArray references, double angleDeg, string typeName, string arrowTypeName)
    {
      return Create(view, references, DimensionStyleType.Angular, typeName);
    }

    /// <summary>
    /// Deletes the dimension.
    /// </summary>
    public void Remove()
    {
      if (Dimension != null && Dimension.IsValidObject)
        document.Delete(Dimension.Id);
      Dimension = null;
    }

    private bool Create(Autodesk.Revit.DB.View view, ReferenceArray references, DimensionStyleType styleType, string typeName)
    {
      if (point1.IsAlmostEqualTo(point2))
        return false;

      var type = new FilteredElementCollector(document).OfClass(typeof(DimensionType)).Cast<DimensionType>()
        .FirstOrDefault(t => t.Name == typeName && t.StyleType == styleType);
      try
      {
        Dimension = document.Create.NewDimension(view, Line.CreateBound(point1, point2), references, type);
      }
      catch (Autodesk.Revit.Exceptions.ApplicationException)
      {
        Dimension = null;
      }
      return Dimension != null;
    }
  }
  /* *********************************************************************************** */
}
