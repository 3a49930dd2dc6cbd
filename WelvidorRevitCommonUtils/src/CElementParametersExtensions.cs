namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The named-parameter read that keeps the caller's value when the parameter is missing (a ref
    /// beside the instance method's out, which C# can't overload on).
    /// </summary>
    public static class CElementParametersExtensions
    {
        public static bool tryGetValue<T>(this CElementParameters parameters, string name, ref T value) => parameters.TryGetValueInto(name, ref value);

        public static bool tryGetValue<T>(this CElementParameters parameters, CParamId id, out T value)
        {
            T read = default(T);
            bool found = parameters.tryGetValue(id, ref read);
            value = read;
            return found;
        }

        /// <summary>Writes the element's shared parameter; false when it is missing or read-only.</summary>
        public static bool setValue(this Autodesk.Revit.DB.Element element, CSharedParamId id, object value) => new CElementParameters(element).setValue(id, value);

        /// <summary>Writes the element's built-in parameter; false when it is missing or read-only.</summary>
        public static bool setValue(this Autodesk.Revit.DB.Element element, Autodesk.Revit.DB.BuiltInParameter id, object value) => new CElementParameters(element).setValue(id, value);
    }
}
