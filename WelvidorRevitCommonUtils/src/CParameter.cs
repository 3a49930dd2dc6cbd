using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// One parameter of an element, which may be missing.
    /// </summary>
    public class CParameter
    {
        public CParameter(Parameter parameter)
        {
            ApiParameter = parameter;
        }

        public Parameter ApiParameter { get; private set; }

        public bool paramExists => ApiParameter != null;

        public bool hasValue => ApiParameter != null && ApiParameter.HasValue;

        /// <summary>
        /// Sets the value from its display text; false when the parameter is missing or read-only.
        /// </summary>
        public bool setValueString(string value)
        {
            return setValueString(value, null);
        }

        /// <summary>The shared parameter definition behind it; null for other parameters.</summary>
        public virtual CSharedParamDef magiDefinition => null;

        public StorageType storageType => ApiParameter?.StorageType ?? StorageType.None;

        public double asDouble() => ApiParameter?.AsDouble() ?? 0.0;

        public ElementId asElementId() => ApiParameter?.AsElementId() ?? ElementId.InvalidElementId;

        /// <summary>
        /// The value as text: a number with a dot (in the unit when one is given), an element id's
        /// number, or the text; empty when the parameter is missing.
        /// </summary>
        public string asString(ForgeTypeId unit = null)
        {
            if (ApiParameter == null)
            {
                return string.Empty;
            }
            switch (ApiParameter.StorageType)
            {
                case StorageType.Double:
                    double d = ApiParameter.AsDouble();
                    // A value in a unit is rounded to 6 decimals, dropping the noise of the conversion.
                    return StaticUtils.DoubleToString(unit != null ? Math.Round(UnitUtils.ConvertFromInternalUnits(d, unit), 6) : d);
                case StorageType.Integer:
                    return ApiParameter.AsInteger().ToString(System.Globalization.CultureInfo.InvariantCulture);
                case StorageType.ElementId:
                    return ApiParameter.AsElementId().ToString();
                default:
                    return ApiParameter.AsString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Sets the value from text: a number with a dot in the unit when one is given, else as
        /// display text; false when the parameter is missing or read-only.
        /// </summary>
        public bool setValueString(string value, ForgeTypeId unit)
        {
            if (unit != null && ApiParameter != null && !ApiParameter.IsReadOnly && ApiParameter.StorageType == StorageType.Double)
            {
                double d = 0.0;
                return StaticUtils.StringToDouble(value, ref d) && ApiParameter.Set(UnitUtils.ConvertToInternalUnits(d, unit));
            }

            if (ApiParameter == null || ApiParameter.IsReadOnly || value == null)
            {
                return false;
            }
            return ApiParameter.StorageType == StorageType.String ? ApiParameter.Set(value) : ApiParameter.SetValueString(value);
        }
    }
}
