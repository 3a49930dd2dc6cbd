namespace Welvidor.RevitAPI.Unit.ForgeSupport
{
    using System.Collections.Generic;
    using Autodesk.Revit.DB;

    /// <summary>
    /// Parameter types (specs) by the names the settings files use.
    /// </summary>
    public static class FParameterType
    {
        private static readonly Dictionary<string, string> specs = new Dictionary<string, string>
        {
            { "Text", "autodesk.spec:spec.string-2.0.0" },
            { "Integer", "autodesk.spec:spec.int64-2.0.0" },
            { "YesNo", "autodesk.spec:spec.bool-1.0.0" },
            { "Number", "autodesk.spec.aec:number-2.0.0" },
            { "Length", SpecTypeId.Length.TypeId },
            { "Angle", "autodesk.spec.aec:angle-2.0.0" },
            { "ElectricalCurrent", "autodesk.spec.aec.electrical:current-2.0.0" },
            { "ElectricalPotential", "autodesk.spec.aec.electrical:electricalPotential-2.0.0" },
            { "ElectricalPower", SpecTypeId.ElectricalPower.TypeId },
            { "ElectricalApparentPower", "autodesk.spec.aec.electrical:apparentPower-2.0.0" },
        };

        public static bool IsKnownName(string name)
        {
            return name != null && specs.ContainsKey(name);
        }

        /// <summary>
        /// The spec of the name; an empty id for an unknown name.
        /// </summary>
        public static ForgeTypeId GetId(string name)
        {
            return IsKnownName(name) ? new ForgeTypeId(specs[name]) : ForgeTypeIds.INVALID_VALUE;
        }

        /// <summary>
        /// How a parameter of the spec keeps its value.
        /// </summary>
        public static StorageType StorageTypeOf(ForgeTypeId spec)
        {
            if (spec == null || spec.Empty())
            {
                return StorageType.None;
            }
            if (spec == GetId("Text"))
            {
                return StorageType.String;
            }
            if (spec == GetId("Integer") || spec == GetId("YesNo"))
            {
                return StorageType.Integer;
            }
            return StorageType.Double;
        }
    }
}
