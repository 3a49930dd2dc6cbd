namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The named-parameter read that keeps the caller's value when the parameter is missing (a ref
    /// beside the instance method's out, which C# can't overload on).
    /// </summary>
    public static class CElementParametersExtensions
    {
        public static bool tryGetValue<T>(this CElementParameters parameters, string name, ref T value) => parameters.TryGetValueInto(name, ref value);
    }
}
