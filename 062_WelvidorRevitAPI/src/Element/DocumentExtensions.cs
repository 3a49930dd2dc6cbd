using Autodesk.Revit.DB;
using System.Linq;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// Document functions.
  /// </summary>
  public static class DocumentExtensions
  {
    /// <summary>
    /// The document's file name without folder and extension (its title when it has no file).
    /// </summary>
    /// <summary>
    /// The data storage element of the name, or null.
    /// </summary>
    public static Autodesk.Revit.DB.ExtensibleStorage.DataStorage DataStorageByName(this Document document, string name)
    {
      return new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.ExtensibleStorage.DataStorage))
        .Cast<Autodesk.Revit.DB.ExtensibleStorage.DataStorage>().FirstOrDefault(d => d.Name == name);
    }

    /// <summary>
    /// The loaded family of the category and name, or null.
    /// </summary>
    public static Family Family(this Document document, BuiltInCategory category, string name)
    {
      return ElementIter.Family(document, category, name);
    }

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

    /// <summary>
    /// The element with the id as T, or null when there is none or it is of another class.
    /// </summary>
    public static T FetchElement<T>(this Document document, ElementId elementId) where T : Autodesk.Revit.DB.Element
    {
      return document.GetElement(elementId) as T;
    }

    /// <summary>
    /// The central model path of a workshared document, or null (also when Revit refuses it).
    /// </summary>
    public static ModelPath GetWorksharingCentralModelPathSafe(this Document document)
    {
      try
      {
        return document.IsWorkshared ? document.GetWorksharingCentralModelPath() : null;
      }
      catch (System.Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// True for a workshared central model that has not been saved yet.
    /// </summary>
    public static bool IsUnsavedCentralModel(this Document document)
    {
      return document.IsWorkshared && string.IsNullOrEmpty(document.PathName);
    }

    /// <summary>
    /// True for a model in the cloud; false also when the document cannot tell.
    /// </summary>
    public static bool IsModelInCloudSafe(this Document document)
    {
      try
      {
        return document.IsModelInCloud;
      }
      catch (System.Exception)
      {
        return false;
      }
    }
  }
  /* *********************************************************************************** */
}
