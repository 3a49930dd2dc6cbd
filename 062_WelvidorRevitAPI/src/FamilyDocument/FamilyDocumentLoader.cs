using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.FamilyDocument
{
  /// <summary>
  /// Loads a family document into another document and finds a type of it there.
  /// </summary>
  public class FamilyDocumentLoader
  {
    private readonly DocumentWrapper source;
    private readonly bool overwrite;

    public FamilyDocumentLoader(DocumentWrapper source, bool overwrite)
    {
      this.source = source;
      this.overwrite = overwrite;
    }

    /// <summary>
    /// The type named symbolName of the family named familyName in the target. A family the target already
    /// holds is loaded again only with reload; null when no such type is there after loading.
    /// </summary>
    public FamilySymbol Load(DocumentWrapper target, bool reload, string familyName, string symbolName)
    {
      Family family = new FilteredElementCollector(target.Document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == familyName);
      if (family == null || reload)
        family = source.Document.LoadFamily(target.Document, new FamilyLoadOptions(overwrite)) ?? family;
      if (family == null)
        return null;
      return family.GetFamilySymbolIds().Select(id => target.Document.GetElement(id) as FamilySymbol)
        .FirstOrDefault(s => s != null && s.Name == symbolName);
    }
  }
}
