using RenriRix.Enums;
using System;

namespace RenriRix.Utils
{
    /// <summary>
    /// A utility class that provides a set of static methods for working with enums, specifically <see cref="FunctionCall"/>
    /// </summary>
    internal static class EnumUtils
    {
        /// <summary>
        /// Attempts to parse the specified name as a <see cref="FunctionCall"/>. If the parsing fails, it returns the specified default value.
        /// </summary>
        /// <param name="name">The name to be parsed as a <see cref="FunctionCall"/>.</param>
        /// <param name="defaultValue">The default value to be returned if the parsing fails.</param>
        /// <returns>The parsed <see cref="FunctionCall"/> if successful, otherwise the default value.</returns>
        public static FunctionCall TryGetFunction(string name, FunctionCall defaultValue = FunctionCall.Unknown)
        {
            // Matching is case-sensitive. Numeric strings also parse, even when they are not
            // defined members.
            if (!Enum.TryParse(name, false, out FunctionCall f))
            {
                f = defaultValue;
            }
            return f;
        }
    }
}
