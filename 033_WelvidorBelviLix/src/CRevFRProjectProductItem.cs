using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// A product of the find and replace dialog's project tree: a family or a type (or an assembly
  /// type), whether it has instances in the project, its user code and its manufacturer.
  /// </summary>
  public class CRevFRProjectProductItem : CRevProjectProductItem
  {
    public CRevFRProjectProductItem(Family family, bool hasInstance) : base(family.Id.Value, family.Name)
    {
      this.hasInstance = hasInstance;
    }

    public CRevFRProjectProductItem(ElementType type, bool hasInstance) : base(type)
    {
      this.hasInstance = hasInstance;
    }

    public bool hasInstance { get; }

    public string userCode { get; set; }

    public string manufacturer { get; set; }

    /// <summary>A component is a product of the product data: its type has a part type.</summary>
    public static bool isComponentType(FamilySymbol type)
    {
      var partType = 0;
      return type != null && type.tryGetValue(CParamId.PartType, ref partType) && partType != 0;
    }
  }
}
