using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /* *********************************************************************************** */
  /// <summary>
  /// Element iteration functions.
  /// </summary>
  public static class ElementIter
  {
    /// <summary>
    /// The views of the category whose type is one of the given types; templates only when asked for.
    /// </summary>
    public static List<Autodesk.Revit.DB.View> ViewInstances(this Document document, BuiltInCategory category, HashSet<ViewType> viewTypes, bool includeTemplates)
    {
      return new FilteredElementCollector(document).OfCategory(category).WhereElementIsNotElementType()
        .OfType<Autodesk.Revit.DB.View>()
        .Where(v => viewTypes.Contains(v.ViewType) && (includeTemplates || !v.IsTemplate))
        .ToList();
    }

    /// <summary>
    /// The types of the family in the category.
    /// </summary>
    /// <summary>
    /// The first element of the document whose type is the given one; null when none is placed.
    /// </summary>
    public static Autodesk.Revit.DB.Element FirstInstanceOfType(Document document, ElementType type)
    {
      return new FilteredElementCollector(document).WhereElementIsNotElementType()
        .FirstOrDefault(e => e.GetTypeId() == type.Id);
    }

    public static List<FamilySymbol> FamilySymbols(this Document document, BuiltInCategory category, ElementId familyId)
    {
      return new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).OfCategory(category)
        .Cast<FamilySymbol>()
        .Where(s => s.Family != null && s.Family.Id == familyId)
        .ToList();
    }

    /// <summary>
    /// The family of the category with the name, or null.
    /// </summary>
    public static Family Family(Document document, BuiltInCategory category, string familyName)
    {
      return new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>()
        .FirstOrDefault(f => f.Name == familyName && (f.FamilyCategory == null || f.FamilyCategory.Id.IntegerValue == (int)category));
    }

    /// <summary>
    /// The elements of the category, types included.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> Elements(Document document, BuiltInCategory category)
    {
      return new FilteredElementCollector(document).OfCategory(category).ToList();
    }

    /// <summary>
    /// The data storage element with the name that holds an entity of the schema, or null.
    /// </summary>
    public static Autodesk.Revit.DB.ExtensibleStorage.DataStorage DataStorageByName(Document document, System.Guid schemaGuid, string name)
    {
      return new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.ExtensibleStorage.DataStorage))
        .WherePasses(new Autodesk.Revit.DB.ExtensibleStorage.ExtensibleStorageFilter(schemaGuid))
        .Cast<Autodesk.Revit.DB.ExtensibleStorage.DataStorage>()
        .FirstOrDefault(ds => ds.Name == name);
    }

    /// <summary>
    /// The instances of the categories that belong to the view.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstances(Document document, List<BuiltInCategory> categories, ElementId viewId)
    {
      return new FilteredElementCollector(document, viewId).WherePasses(new ElementMulticategoryFilter(categories)).WhereElementIsNotElementType().ToList();
    }

    /// <summary>
    /// The instances of the category in the document.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstances(Document document, BuiltInCategory category)
    {
      return new FilteredElementCollector(document).OfCategory(category).WhereElementIsNotElementType().ToList();
    }

    /// <summary>
    /// The element types of the category, all or those of the name.
    /// </summary>
    public static List<ElementType> ElementTypes(Document document, BuiltInCategory category, string name = null)
    {
      return new FilteredElementCollector(document).OfCategory(category).WhereElementIsElementType().OfType<ElementType>()
        .Where(t => name == null || t.Name == name).ToList();
    }
  }
  /* *********************************************************************************** */
}
