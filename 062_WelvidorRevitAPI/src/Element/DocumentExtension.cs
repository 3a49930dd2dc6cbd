/*
 * Wraps Revit's view-specific NewFamilyInstance for a point or a line in a view. The symbol is
 * activated first because Revit will not place an inactive symbol. Activation changes the
 * document, so both calls need an open transaction.
 */
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;
  /// <summary>
  /// Placing view-specific (detail) family instances.
  /// </summary>
  public static class DocumentExtension
  {
    public static FamilyInstance NewFamilyInstance(this Document document, XYZ origin, FamilySymbol symbol, Autodesk.Revit.DB.View view)
    {
      if (!symbol.IsActive)
      {
        symbol.Activate();
      }
      return document.Create.NewFamilyInstance(origin, symbol, view);
    }

    public static FamilyInstance NewFamilyInstance(this Document document, Line line, FamilySymbol symbol, Autodesk.Revit.DB.View view)
    {
      if (!symbol.IsActive)
      {
        symbol.Activate();
      }
      return document.Create.NewFamilyInstance(line, symbol, view);
    }
  }
}
