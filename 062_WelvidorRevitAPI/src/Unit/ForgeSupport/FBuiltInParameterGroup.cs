using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit.ForgeSupport
{
  /* *********************************************************************************** */
  /// <summary>
  /// Parameter groups named as the old BuiltInParameterGroup values ("PG_ELECTRICAL", ...) and their
  /// Forge group ids; "INVALID" is no group (the empty id).
  /// </summary>
  public static class FBuiltInParameterGroup
  {
    public static ForgeTypeId GetId(string parameterGroup)
    {
      if (string.IsNullOrEmpty(parameterGroup) || parameterGroup == "INVALID")
        return new ForgeTypeId("");
      return new ForgeTypeId("autodesk.parameter.group:" + parameterGroup);
    }
  }
  /* *********************************************************************************** */
}
