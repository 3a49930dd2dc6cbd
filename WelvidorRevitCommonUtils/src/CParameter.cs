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

        /// <summary>The Revit parameter; null when it is missing.</summary>
        public Parameter parameter => ApiParameter;

        public string name => ApiParameter?.Definition?.Name ?? string.Empty;

        public bool isReadOnly => ApiParameter == null || ApiParameter.IsReadOnly;

        /// <summary>Sets the value (a number in the unit when one is given; null clears a text); false when missing or read-only.</summary>
        public bool set(object value, ForgeTypeId unit = null)
        {
            if (isReadOnly || value == null && ApiParameter.StorageType != StorageType.String)
            {
                return false;
            }
            switch (ApiParameter.StorageType)
            {
                case StorageType.Double:
                    double d = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                    return ApiParameter.Set(unit != null ? UnitUtils.ConvertToInternalUnits(d, unit) : d);
                case StorageType.Integer:
                    return ApiParameter.Set(Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture));
                case StorageType.ElementId:
                    return value is ElementId id && ApiParameter.Set(id);
                default:
                    return ApiParameter.Set(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Takes the source's value when both have the same storage; false otherwise.</summary>
        public bool copyValueFrom(CParameter source)
        {
            if (source?.ApiParameter == null || !source.hasValue || isReadOnly || source.storageType != storageType)
            {
                return false;
            }
            switch (storageType)
            {
                case StorageType.Double: return ApiParameter.Set(source.ApiParameter.AsDouble());
                case StorageType.Integer: return ApiParameter.Set(source.ApiParameter.AsInteger());
                case StorageType.ElementId: return ApiParameter.Set(source.ApiParameter.AsElementId());
                default: return ApiParameter.Set(source.ApiParameter.AsString() ?? string.Empty);
            }
        }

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
