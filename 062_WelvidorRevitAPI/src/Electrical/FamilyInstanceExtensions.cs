using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Electrical
{
  /// <summary>
  /// Electrical data of family instances.
  /// </summary>
  public static class FamilyInstanceExtensions
  {
    /// <summary>
    /// The part type of the instance's family (its Part Type parameter); Undefined when it has none.
    /// </summary>
    public static PartType PartType(this FamilyInstance instance)
    {
      Family family = instance?.Symbol?.Family;
      Autodesk.Revit.DB.Parameter p = family?.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE) ?? instance?.Symbol?.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
      return p != null && p.HasValue ? (PartType)p.AsInteger() : Autodesk.Revit.DB.PartType.Undefined;
    }
  }
}
