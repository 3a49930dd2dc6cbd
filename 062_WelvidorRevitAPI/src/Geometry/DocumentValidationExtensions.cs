using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// Document checks for drawn geometry.
  /// </summary>
  public static class DocumentValidationExtensions
  {
    /// <summary>
    /// True when the element can be deleted (e.g. an annotation component drawn earlier).
    /// </summary>
    public static bool CanDeleteElement(this Document document, ElementId elementId)
    {
      return DocumentValidation.CanDeleteElement(document, elementId);
    }
  }
  /* *********************************************************************************** */
}
