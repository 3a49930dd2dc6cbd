using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// An element given by its document and id, without holding the element itself.
  /// </summary>
  public class ElementReference
  {
    public ElementReference(Document document, ElementId elementId)
    {
      Document = document;
      ElementId = elementId;
    }

    public Document Document { get; private set; }

    public ElementId ElementId { get; private set; }
  }
  /* *********************************************************************************** */
}
