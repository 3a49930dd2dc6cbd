using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// A parameter value read straight from an element (its family parameter, shared parameter or
    /// built-in parameter); value stays as it was when the element has no such parameter.
    /// </summary>
    public static class ElementParameterExtensions
    {
        public static bool tryGetValue(this Element element, CParamId id, ref int value) => new CElementParameters(element).tryGetValue(id, ref value);

        public static bool tryGetValue(this Element element, CSharedParamId id, ref string value) => CElementParameters.tryGetValue(element, id, ref value);

        public static bool tryGetValue(this Element element, BuiltInParameter id, ref string value)
        {
            if (!CElementParameters.tryGetValue(element, id, out string read)) return false;
            value = read;
            return true;
        }
    }
}
