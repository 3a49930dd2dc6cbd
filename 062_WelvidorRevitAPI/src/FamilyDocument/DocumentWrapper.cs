using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.FamilyDocument
{
  /// <summary>
  /// A document together with the transaction that is open on it, if any.
  /// </summary>
  public class DocumentWrapper
  {
    public DocumentWrapper(Autodesk.Revit.DB.Document document)
    {
      Document = document;
    }

    public Autodesk.Revit.DB.Document Document { get; }

    public Transaction Transaction { get; set; }
  }
}
