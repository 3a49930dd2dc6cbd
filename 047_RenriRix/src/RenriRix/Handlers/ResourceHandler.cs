using System.Text.RegularExpressions;
using RenriRix.Enums;
using RenriRix.Extensions;

namespace RenriRix.Handlers
{
    /// <summary>
    /// The texts and codes of the resource codes. No text table ships with the controller, so a
    /// text is the code's name in words ("ErrorConfigLoadFailed" gives "Error config load failed").
    /// </summary>
    public static class ResourceHandler
    {
        public static ErrorLevel ShowMessageCodeLevel { get; set; } = ErrorLevel.WARNING;

        /// <summary>The level letter and number of the code, e.g. "E201".</summary>
        public static string GetErrorCode(ResourceCode resourceCode) =>
            resourceCode.GetErrorLevel().ToString()[0] + ((int)resourceCode).ToString();

        public static string GetTextResource(ResourceCode resourceCode, bool localized = true, bool surroundWithWhitespaces = false)
        {
            var words = Regex.Replace(resourceCode.ToString(), "(?<=[a-z0-9])(?=[A-Z])", " ");
            var text = words.Substring(0, 1) + words.Substring(1).ToLowerInvariant() + ".";
            return surroundWithWhitespaces ? " " + text + " " : text;
        }

        /// <summary>The text for the user, with the code when the level is shown.</summary>
        public static string GetTextResourceUI(ResourceCode resourceCode, bool surroundWithWhitespaces = false) =>
            GetTextResource(resourceCode, true, surroundWithWhitespaces);

        /// <summary>The text for the log, with its code in front.</summary>
        public static string GetTextResourceLog(ResourceCode resourceCode) =>
            $"[{GetErrorCode(resourceCode)}] {GetTextResource(resourceCode, false)}";
    }
}
