using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  using Document = Autodesk.Revit.DB.Document;

  /* *********************************************************************************** */
  /// <summary>
  /// Line patterns and line styles (subcategories) found by name, or made (inside a transaction)
  /// when missing.
  /// </summary>
  public static class LineStyleUtils
  {
    /// <summary>
    /// The line pattern with the name; made from the segments when the document has none.
    /// </summary>
    public static LinePatternElement CreateLinePattern(Document document, string name, List<LinePatternSegment> segments)
    {
      LinePatternElement existing = new FilteredElementCollector(document).OfClass(typeof(LinePatternElement))
        .Cast<LinePatternElement>().FirstOrDefault(p => p.Name == name);
      if (existing != null)
      {
        return existing;
      }
      var pattern = new LinePattern(name);
      pattern.SetSegments(segments);
      return LinePatternElement.Create(document, pattern);
    }

    /// <summary>
    /// The graphics style of the category's subcategory with the name; a new subcategory gets the
    /// colour and pattern and is handed back in newSubcategory (null when it existed).
    /// </summary>
    public static GraphicsStyle CreateGraphicsStyle(Document document, BuiltInCategory category, string name, Color color, ElementId patternId, GraphicsStyleType styleType, out Category newSubcategory)
    {
      newSubcategory = null;
      Category parent = document.Settings.Categories.get_Item(category);
      if (parent == null)
      {
        return null;
      }
      Category sub = parent.SubCategories.Contains(name) ? parent.SubCategories.get_Item(name) : null;
      if (sub == null)
      {
        sub = document.Settings.Categories.NewSubcategory(parent, name);
        sub.LineColor = color;
        sub.SetLinePatternId(patternId, styleType);
        newSubcategory = sub;
      }
      return sub.GetGraphicsStyle(styleType);
    }

    public static GraphicsStyle CreateGraphicsStyle(Document document, BuiltInCategory category, string name, Color color, ElementId patternId, GraphicsStyleType styleType)
    {
      return CreateGraphicsStyle(document, category, name, color, patternId, styleType, out _);
    }

    /// <summary>
    /// The line style's graphics style, made when missing and create is set.
    /// </summary>
    public static GraphicsStyle CreateGraphicsStyle(Document document, BuiltInCategory category, LineStyle style, bool create)
    {
      return style.GetGraphicsStyle(document, create);
    }
  }
  /* *********************************************************************************** */
}
