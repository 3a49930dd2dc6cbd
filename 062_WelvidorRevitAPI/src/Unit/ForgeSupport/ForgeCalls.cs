using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit.ForgeSupport
{
  /* *********************************************************************************** */
  /// <summary>
  /// Revit calls that take Forge ids (group and spec) in place of the old enums.
  /// </summary>
  public static class ForgeCalls
  {
    /// <summary>Adds a family parameter of the spec to the group; needs an open transaction in the family document.</summary>
    public static FamilyParameter FamilyManager_AddParameter(FamilyManager familyManager, string parameterName, ForgeTypeId groupTypeId, ForgeTypeId specTypeId, bool isInstance)
    {
      return familyManager.AddParameter(parameterName, groupTypeId, specTypeId, isInstance);
    }

    /// <summary>The definition's data type (spec) id.</summary>
    public static ForgeTypeId Definition_ParameterType(this Definition definition)
    {
      return definition.GetDataType();
    }

    /// <summary>The definition's group id.</summary>
    public static ForgeTypeId Definition_ParameterGroup(Definition definition)
    {
      return definition.GetGroupTypeId();
    }

    /// <summary>The user-visible name of the parameter group.</summary>
    public static string LabelUtils_GetLabelForGroup(ForgeTypeId groupTypeId)
    {
      return LabelUtils.GetLabelForGroup(groupTypeId);
    }
  }
  /* *********************************************************************************** */
}
