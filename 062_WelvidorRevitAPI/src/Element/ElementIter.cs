using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// Element iteration functions.
  /// </summary>
  public static partial class ElementIter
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
    /// The views of the category of one view type, templates left out.
    /// </summary>
    public static List<Autodesk.Revit.DB.View> ViewInstances(this Document document, BuiltInCategory category, ViewType viewType)
    {
      return ViewInstances(document, category, new HashSet<ViewType> { viewType }, false);
    }

    /// <summary>
    /// The types of the family in the category.
    /// </summary>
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
    /// The family with the name, of any category, or null.
    /// </summary>
    public static Family Family(Document document, string familyName)
    {
      return new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == familyName);
    }

    /// <summary>
    /// The elements of the category, types included.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> Elements(this Document document, BuiltInCategory category)
    {
      return new FilteredElementCollector(document).OfCategory(category).ToList();
    }

    /// <summary>
    /// The elements of the category, only its instances when asked.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> Elements(Document document, BuiltInCategory category, bool instancesOnly)
    {
      return instancesOnly ? new FilteredElementCollector(document).OfCategory(category).WhereElementIsNotElementType().ToList() : Elements(document, category);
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
    public static List<Autodesk.Revit.DB.Element> ElementInstances(this Document document, List<BuiltInCategory> categories, ElementId viewId)
    {
      // no categories: every instance the view holds
      var instances = new FilteredElementCollector(document, viewId).WhereElementIsNotElementType();
      return (categories.Count == 0 ? instances : instances.WherePasses(new ElementMulticategoryFilter(categories))).ToList();
    }

    /// <summary>
    /// The instances of the categories in the document.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstances(this Document document, List<BuiltInCategory> categories)
    {
      return new FilteredElementCollector(document).WherePasses(new ElementMulticategoryFilter(categories)).WhereElementIsNotElementType().ToList();
    }

    /// <summary>
    /// The instances of the category in the document.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstances(this Document document, BuiltInCategory category)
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

    /// <summary>
    /// The circuits the element feeds; with feedsOnly false also those it belongs to.
    /// </summary>
    public static List<Autodesk.Revit.DB.Electrical.ElectricalSystem> ElectricalSystems(Document document, Autodesk.Revit.DB.Element element, bool feedsOnly)
    {
      return new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.Electrical.ElectricalSystem))
        .Cast<Autodesk.Revit.DB.Electrical.ElectricalSystem>()
        .Where(s => s.BaseEquipment?.Id == element.Id || (!feedsOnly && s.Elements.Cast<Autodesk.Revit.DB.Element>().Any(e => e.Id == element.Id)))
        .ToList();
    }

    /// <summary>
    /// The type of the family in the category with the family and type names, or null.
    /// </summary>
    public static FamilySymbol FamilySymbol(Document document, BuiltInCategory category, string familyName, string typeName)
    {
      return new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).OfCategory(category).Cast<FamilySymbol>()
        .FirstOrDefault(s => s.FamilyName == familyName && s.Name == typeName);
    }

    /// <summary>
    /// The type with the family and type names in any category, or null.
    /// </summary>
    public static FamilySymbol FamilySymbol(this Document document, string familyName, string typeName)
    {
      return new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
        .FirstOrDefault(s => s.FamilyName == familyName && s.Name == typeName);
    }

    /// <summary>
    /// The families of the category.
    /// </summary>
    public static List<Family> Families(this Document document, BuiltInCategory category)
    {
      return new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>()
        .Where(f => f.FamilyCategory != null && f.FamilyCategory.Id.IntegerValue == (int)category).ToList();
    }

    /// <summary>
    /// The instances of the category in the view whose boxes meet the box around the curves.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstancesIntersecting(Document document, CurveArray curves, BuiltInCategory category, ElementId viewId)
    {
      Outline outline = null;
      foreach (Curve c in curves)
      {
        foreach (XYZ p in c.Tessellate())
        {
          if (outline == null) outline = new Outline(p, p); else outline.AddPoint(p);
        }
      }
      if (outline == null)
      {
        return new List<Autodesk.Revit.DB.Element>();
      }
      return new FilteredElementCollector(document, viewId).OfCategory(category).WhereElementIsNotElementType()
        .WherePasses(new BoundingBoxIntersectsFilter(outline)).ToList();
    }

    /// <summary>
    /// The instances of the category whose boxes meet the box.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstancesIntersecting(Document document, BoundingBoxXYZ box, BuiltInCategory category)
    {
      return new FilteredElementCollector(document).OfCategory(category).WhereElementIsNotElementType()
        .WherePasses(new BoundingBoxIntersectsFilter(new Outline(box.Min, box.Max))).ToList();
    }

    /// <summary>
    /// The family instances placed in the space.
    /// </summary>
    public static List<FamilyInstance> FamilyInstances(Document document, Autodesk.Revit.DB.Mechanical.Space space)
    {
      return new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
        .Where(f => space != null && f.Space?.Id == space.Id).ToList();
    }

    /// <summary>
    /// The instances of the category whose family has the name.
    /// </summary>
    public static List<FamilyInstance> FamilyInstances(Document document, BuiltInCategory category, string familyName)
    {
      return new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).OfCategory(category).Cast<FamilyInstance>()
        .Where(f => f.Symbol?.FamilyName == familyName).ToList();
    }

    /// <summary>
    /// The projection line style of the category, or null.
    /// </summary>
    public static GraphicsStyle SeekGraphicStyle(Document document, BuiltInCategory category)
    {
      Category cat = Category.GetCategory(document, category);
      return cat?.GetGraphicsStyle(GraphicsStyleType.Projection);
    }

    /// <summary>
    /// The piping system types of the classification.
    /// </summary>
    public static List<Autodesk.Revit.DB.Plumbing.PipingSystemType> PipingSystemTypes(Document document, Autodesk.Revit.DB.Plumbing.PipeSystemType classification)
    {
      return PipingSystemTypes(document).Where(t => t.SystemClassification.ToString() == classification.ToString()).ToList();
    }

    public static List<Autodesk.Revit.DB.Plumbing.PipingSystemType> PipingSystemTypes(Document document)
    {
      return new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.Plumbing.PipingSystemType)).Cast<Autodesk.Revit.DB.Plumbing.PipingSystemType>().ToList();
    }

    /// <summary>
    /// The duct system types of the classification.
    /// </summary>
    public static List<Autodesk.Revit.DB.Mechanical.MechanicalSystemType> MechanicalSystemTypes(Document document, Autodesk.Revit.DB.Mechanical.DuctSystemType classification)
    {
      return new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.Mechanical.MechanicalSystemType)).Cast<Autodesk.Revit.DB.Mechanical.MechanicalSystemType>()
        .Where(t => t.SystemClassification.ToString() == classification.ToString()).ToList();
    }

    /// <summary>
    /// The first instance whose type is the given type, or null.
    /// </summary>
    public static Autodesk.Revit.DB.Element FirstInstanceOfType(Document document, ElementType type)
    {
      return type == null ? null : new FilteredElementCollector(document).WhereElementIsNotElementType().FirstOrDefault(e => e.GetTypeId() == type.Id);
    }

    /// <summary>
    /// The instances of the categories, visible in the view, that the cylinder meets.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstancesInSearchCircle(Document document, Autodesk.Revit.DB.View view, Welvidor.RevitAPI.Geometry.Cylinder cylinder, List<BuiltInCategory> categories)
    {
      return new FilteredElementCollector(document, view.Id).WherePasses(new ElementMulticategoryFilter(categories)).WhereElementIsNotElementType()
        .WherePasses(new BoundingBoxIntersectsFilter(cylinder.CreateOutline(document)))
        .WherePasses(new ElementIntersectsSolidFilter(cylinder.CreateSolid(document))).ToList();
    }
  }
  /* *********************************************************************************** */
}
