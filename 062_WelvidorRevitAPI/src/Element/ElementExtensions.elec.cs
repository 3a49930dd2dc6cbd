using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;

  public static partial class ElementExtensions
  {
    /// <summary>
    /// Places a family instance at the point, on no level.
    /// </summary>
    public static FamilyInstance NewFamilyInstance(this Document document, XYZ location, FamilySymbol symbol, Autodesk.Revit.DB.Structure.StructuralType structuralType)
    {
      return document.Create.NewFamilyInstance(location, symbol, structuralType);
    }
  }
}
