using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  public static partial class FamilyExtension
  {
    /// <summary>
    /// The family's types whose permission to edit is the one asked for (false: the types the
    /// user may not edit, e.g. ones borrowed by another user of a workshared model).
    /// </summary>
    public static List<FamilySymbol> SymbolsPermissionToEdit(this Family family, bool permission)
    {
      Autodesk.Revit.DB.Document document = family.Document;
      return family.Symbols().Where(s => document.PermissionToEditElement(s.Id) == permission).ToList();
    }
  }
}
