using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /* *********************************************************************************** */
  /// <summary>
  /// Document functions.
  /// </summary>
  public static class DocumentExtensions
  {
    /// <summary>
    /// The document's file name without folder and extension (its title when it has no file).
    /// </summary>
    public static string FileName(this Document document)
    {
      return string.IsNullOrEmpty(document.PathName) ? document.Title : System.IO.Path.GetFileNameWithoutExtension(document.PathName);
    }

    /// <summary>
    /// True when the element can be edited: the document is not read-only and the element exists.
    /// </summary>
    public static bool PermissionToEditElement(this Document document, ElementId elementId)
    {
      return !document.IsReadOnly && document.GetElement(elementId) != null;
    }
  }
  /* *********************************************************************************** */
}
