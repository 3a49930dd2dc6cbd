using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit.ForgeSupport
{
  /* *********************************************************************************** */
  /// <summary>
  /// Parameter data types named as the old ParameterType values ("Text", "Integer", "Length", ...)
  /// and their Forge spec ids.
  /// </summary>
  public static class FParameterType
  {
    private static readonly System.Collections.Generic.Dictionary<string, string> Plain = new System.Collections.Generic.Dictionary<string, string>
    {
      { "Text", "autodesk.spec:spec.string" },
      { "Integer", "autodesk.spec:spec.int64" },
      { "Number", "autodesk.spec:spec.double" },
      { "YesNo", "autodesk.spec:spec.bool" },
    };

    private static readonly System.Collections.Generic.HashSet<string> Measurable = new System.Collections.Generic.HashSet<string>
    {
      "Length", "Angle", "ElectricalCurrent", "ElectricalPotential", "ElectricalPower", "ElectricalApparentPower",
    };

    /// <summary>Whether the settings files' type name is one of the known parameter types.</summary>
    public static bool IsKnownName(string name)
    {
      return name != null && (Plain.ContainsKey(name) || Measurable.Contains(name));
    }

    /// <summary>How a parameter of the spec keeps its value.</summary>
    public static StorageType StorageTypeOf(ForgeTypeId spec)
    {
      if (spec == null || spec.Empty())
        return StorageType.None;
      if (spec == GetId("Text"))
        return StorageType.String;
      if (spec == GetId("Integer") || spec == GetId("YesNo"))
        return StorageType.Integer;
      return StorageType.Double;
    }

    /// <summary>The spec id of the type name; other names are measurable specs ("Length" is autodesk.spec.aec:length).</summary>
    public static ForgeTypeId GetId(string parameterType)
    {
      if (Plain.TryGetValue(parameterType, out var id))
        return new ForgeTypeId(id);
      return new ForgeTypeId("autodesk.spec.aec:" + char.ToLowerInvariant(parameterType[0]) + parameterType.Substring(1));
    }

    /// <summary>The type name of a spec id, the reverse of GetId; empty for an empty id.</summary>
    public static string GetName(ForgeTypeId specTypeId)
    {
      var id = specTypeId?.TypeId ?? "";
      if (id.Length == 0)
        return "";
      foreach (var pair in Plain)
        if (pair.Value == id)
          return pair.Key;
      var name = id.Substring(id.LastIndexOf(':') + 1);
      return char.ToUpperInvariant(name[0]) + name.Substring(1);
    }
  }
  /* *********************************************************************************** */
}
