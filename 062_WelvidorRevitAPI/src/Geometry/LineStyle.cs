using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// A named line style (a subcategory of Lines): colour, weight and pattern.
  /// </summary>
  public class LineStyle
  {
    public LineStyle(string name, Color color, int weight, string patternName, GraphicsStyleType styleType)
    {
      Name = name;
      Color = color;
      Weight = weight;
      PatternName = patternName;
      StyleType = styleType;
    }

    public LineStyle(string name, Color color, int weight, CommonLinePatterns pattern, GraphicsStyleType styleType)
      : this(name, color, weight, pattern.ToString(), styleType)
    {
    }

    public string Name { get; private set; }
    public Color Color { get; private set; }
    public int Weight { get; private set; }
    public string PatternName { get; private set; }
    public GraphicsStyleType StyleType { get; private set; }

    /// <summary>
    /// The style's graphics style in the document; the subcategory is made (inside a transaction)
    /// when it is missing and create is set. Null when there is none.
    /// </summary>
    public GraphicsStyle GetGraphicsStyle(Document document, bool create)
    {
      var lines = document.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
      if (lines == null)
        return null;

      Category style = lines.SubCategories.Contains(Name) ? lines.SubCategories.get_Item(Name) : null;
      if (style == null)
      {
        if (!create)
          return null;

        style = document.Settings.Categories.NewSubcategory(lines, Name);
        style.LineColor = Color;
        style.SetLineWeight(Weight, StyleType);
        var pattern = new FilteredElementCollector(document).OfClass(typeof(LinePatternElement)).Cast<LinePatternElement>().FirstOrDefault(p => p.Name == PatternName);
        if (pattern != null)
          style.SetLinePatternId(pattern.Id, StyleType);
      }
      return style.GetGraphicsStyle(StyleType);
    }
  }
  /* *********************************************************************************** */
}
