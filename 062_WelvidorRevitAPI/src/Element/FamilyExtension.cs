using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /// <summary>
  /// The types (symbols) of a family.
  /// </summary>
  public static partial class FamilyExtension
  {
    public static List<FamilySymbol> Symbols(this Family family)
    {
      return family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id)).OfType<FamilySymbol>().ToList();
    }

    /// <summary>
    /// The symbol named as the family, else its first symbol; null for none.
    /// </summary>
    public static FamilySymbol LookupSymbol(this Family family)
    {
      var symbols = family.Symbols();
      return symbols.FirstOrDefault(s => s.Name == family.Name) ?? symbols.FirstOrDefault();
    }

    /// <summary>
    /// True when the family has at least one type.
    /// </summary>
    public static bool HasSymbols(this Family family)
    {
      return family.GetFamilySymbolIds().Count > 0;
    }
  }
}
