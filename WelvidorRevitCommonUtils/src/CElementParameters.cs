using System;
using System.Globalization;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Reads and writes the parameters of one element: built-in ones, shared ones by GUID, and the
    /// add-ins' own ones (CSharedParamId, CParamId) and others by name.
    /// </summary>
    public partial class CElementParameters : IDisposable
    {
        private Autodesk.Revit.DB.Element element;

        public CElementParameters(Autodesk.Revit.DB.Element element)
        {
            this.element = element;
        }

        /// <summary>The shared parameter with the GUID, or null.</summary>
        public CParameter parameter(Guid guid) => Wrap(element?.get_Parameter(guid));

        /// <summary>The parameter with the name, or null.</summary>
        public CParameter parameter(BuiltInParameter id) => Wrap(element?.get_Parameter(id));

        public CParameter parameter(CSharedParamId id) => Wrap(element?.LookupParameter(id.ToString()));

        public static bool tryGetValue<T>(Autodesk.Revit.DB.Element element, BuiltInParameter id, out T value) => TryRead(element?.get_Parameter(id), null, out value);

        public CParameter parameter(string name) => Wrap(element?.LookupParameter(name));

        /// <summary>The shared parameter with the GUID, else the parameter with the name, or null.</summary>
        public CParameter parameter(Guid guid, string name) => Wrap(element?.get_Parameter(guid) ?? element?.LookupParameter(name));

        private static CParameter Wrap(Parameter p) => p == null ? null : new CParameter(p);

        public bool tryGetValue<T>(string name, out T value) => TryRead(element?.LookupParameter(name), null, out value);

        public bool tryGetValue(string name, out double value, ForgeTypeId unit) => TryRead(element?.LookupParameter(name), unit, out value);

        public bool tryGetValue(BuiltInParameter id, ref double value) => TryReadInto(element?.get_Parameter(id), null, ref value);

        public bool tryGetValue(CSharedParamId id, ref double value, ForgeTypeId unit = null) => TryReadInto(element?.LookupParameter(id.ToString()), unit, ref value);

        public bool tryGetValue(CSharedParamId id, ref int value) => TryReadInto(element?.LookupParameter(id.ToString()), null, ref value);

        public bool tryGetValue(CSharedParamId id, ref string value) => TryReadInto(element?.LookupParameter(id.ToString()), null, ref value);

        public bool tryGetValue2(CParamId id, ref int value) => TryReadInto(element?.LookupParameter(id.ToString()), null, ref value);

        public bool tryGetValue(CParamId id, ref int value) => TryReadInto(element?.LookupParameter(id.ToString()), null, ref value);

        public bool tryGetValue<T>(CParamId id, ref T value) => TryReadInto(element?.LookupParameter(id.ToString()), null, ref value);

        public bool tryGetValue<T>(CSharedParamId id, ref T value) => TryReadInto(element?.LookupParameter(id.ToString()), null, ref value);

        /// <summary>The value (a double in the unit when one is given); false when the parameter is missing or empty.</summary>
        public bool tryGetValue<T>(CSharedParamId id, out T value, ForgeTypeId unit = null) => TryRead(element?.LookupParameter(id.ToString()), unit, out value);

        public bool tryGetValue<T>(BuiltInParameter id, out T value, ForgeTypeId unit = null) => TryRead(element?.get_Parameter(id), unit, out value);

        public bool paramExists(CSharedParamId id) => element?.LookupParameter(id.ToString()) != null;

        public bool paramExists(string name) => element?.LookupParameter(name) != null;

        /// <summary>Sets a parameter found by name, by built-in id or by shared id (a double given in the unit when one is given).</summary>
        public bool setValue(string name, object value, ForgeTypeId unit = null) => Write(element?.LookupParameter(name), value, unit);

        public bool setValue(BuiltInParameter id, object value, ForgeTypeId unit = null) => Write(element?.get_Parameter(id), value, unit);

        public bool setValue(CParamId id, object value) => Write(element?.LookupParameter(id.ToString()), value, null);

        public bool setValue(CSharedParamId id, object value) => Write(element?.LookupParameter(id.ToString()), value, null);

        public bool setValue(CSharedParamId id, string value) => Write(element?.LookupParameter(id.ToString()), value, null);

        public bool setValue(CSharedParamId id, double value) => Write(element?.LookupParameter(id.ToString()), value, null);

        /// <summary>Sets the value given in the unit.</summary>
        public bool setValue(CSharedParamId id, double value, ForgeTypeId unit) => Write(element?.LookupParameter(id.ToString()), value, unit);

        public static bool tryGetValue<T>(Autodesk.Revit.DB.Element element, string name, out T value) => TryRead(element?.LookupParameter(name), null, out value);

        public static bool tryGetValue<T>(Autodesk.Revit.DB.Element element, CSharedParamId id, out T value) => TryRead(element?.LookupParameter(id.ToString()), null, out value);

        public static bool tryGetValue(Autodesk.Revit.DB.Element element, string name, ref string value) => TryReadInto(element?.LookupParameter(name), null, ref value);

        public static bool tryGetValue(Autodesk.Revit.DB.Element element, CSharedParamId id, ref string value) => TryReadInto(element?.LookupParameter(id.ToString()), null, ref value);

        public static bool tryGetValue(Autodesk.Revit.DB.Element element, BuiltInParameter id, ref string value) => TryReadInto(element?.get_Parameter(id), null, ref value);

        public static bool tryGetValue<T>(Autodesk.Revit.DB.Element element, SpaceSharedParam id, ref T value) => TryReadInto(element?.LookupParameter(id.ToString()), null, ref value);

        public static bool setValue<T>(Autodesk.Revit.DB.Element element, SpaceSharedParam id, T value) => Write(element?.LookupParameter(id.ToString()), value, null);

        public static bool tryGetValue(Autodesk.Revit.DB.Element element, CSharedParamId id, ref double value, ForgeTypeId unit) => TryReadInto(element?.LookupParameter(id.ToString()), unit, ref value);

        public static bool tryGetValue(Autodesk.Revit.DB.Element element, BuiltInParameter id, ref double value, ForgeTypeId unit) => TryReadInto(element?.get_Parameter(id), unit, ref value);

        public static bool setValue(Autodesk.Revit.DB.Element element, CSharedParamId id, double value, ForgeTypeId unit) => Write(element?.LookupParameter(id.ToString()), value, unit);

        /// <summary>The parameters of the element's type; of nothing when the element has no type.</summary>
        public static CElementParameters typeParameters(Autodesk.Revit.DB.Element element) => new CElementParameters(element?.Document?.GetElement(element.GetTypeId()));

        public bool hasValue(CSharedParamId id) => element?.LookupParameter(id.ToString())?.HasValue == true;

        /// <summary>Clears the value: empty text, or zero; false when the parameter is missing or read-only.</summary>
        public bool resetValue(BuiltInParameter id) => Reset(element?.get_Parameter(id));

        public bool resetValue(CSharedParamId id) => Reset(element?.LookupParameter(id.ToString()));

        public bool resetValue(CParamId id) => Reset(element?.LookupParameter(id.ToString()));

        /// <summary>Copies the named parameter's value from the source element; false when either side lacks it.</summary>
        public bool copyValueFrom(string name, Autodesk.Revit.DB.Element source) => parameter(name).copyValueFrom(new CParameter(source?.LookupParameter(name)));

        public bool copyValueFrom(CSharedParamId id, Autodesk.Revit.DB.Element source) => copyValueFrom(id.ToString(), source);

        public bool copyValueFrom(CParamId id, Autodesk.Revit.DB.Element source) => copyValueFrom(id.ToString(), source);

        private static bool Reset(Parameter p) => Write(p, p?.StorageType == StorageType.String ? (object)string.Empty : 0, null);

        public bool setValue(CParamIds id, double value, ForgeTypeId unit) => Write(element?.LookupParameter(id.ToString()), value, unit);

        public bool setValue<T>(CParamIds id, T value) => Write(element?.LookupParameter(id.ToString()), value, null);

        public bool setValue<T>(CSharedParamId id, T value) => Write(element?.LookupParameter(id.ToString()), value, null);

        public bool setValue<T>(CParamId id, T value) => Write(element?.LookupParameter(id.ToString()), value, null);

        public bool setValue<T>(BuiltInParameter id, T value) => Write(element?.get_Parameter(id), value, null);

        public void Dispose()
        {
            element = null;
        }

        /// <summary>As tryGetValue with out, for callers that keep their value when the parameter is missing.</summary>
        internal bool TryGetValueInto<T>(string name, ref T value) => TryReadInto(element?.LookupParameter(name), null, ref value);

        private static bool TryReadInto<T>(Parameter p, ForgeTypeId unit, ref T value)
        {
            if (!TryRead(p, unit, out T read))
            {
                return false;
            }
            value = read;
            return true;
        }

        /// <summary>
        /// The parameter's value as T (a double in the unit when one is given); false when the
        /// parameter is missing, has no value or does not convert.
        /// </summary>
        private static bool TryRead<T>(Parameter p, ForgeTypeId unit, out T value)
        {
            value = default(T);
            if (p == null || !p.HasValue)
            {
                return false;
            }

            object raw;
            switch (p.StorageType)
            {
                case StorageType.Double:
                    raw = unit != null ? UnitUtils.ConvertFromInternalUnits(p.AsDouble(), unit) : p.AsDouble();
                    break;
                case StorageType.Integer:
                    raw = p.AsInteger();
                    break;
                case StorageType.String:
                    raw = p.AsString();
                    break;
                case StorageType.ElementId:
                    raw = p.AsElementId();
                    break;
                default:
                    return false;
            }

            try
            {
                value = raw is T typed ? typed : (T)Convert.ChangeType(raw, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool Write(Parameter p, object value, ForgeTypeId unit)
        {
            if (p == null || p.IsReadOnly)
            {
                return false;
            }

            switch (p.StorageType)
            {
                case StorageType.Double:
                    var number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    return p.Set(unit != null ? UnitUtils.ConvertToInternalUnits(number, unit) : number);
                case StorageType.Integer:
                    return p.Set(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                case StorageType.String:
                    return p.Set(Convert.ToString(value, CultureInfo.InvariantCulture));
                case StorageType.ElementId:
                    return value is ElementId id && p.Set(id);
                default:
                    return false;
            }
        }
    }
}
