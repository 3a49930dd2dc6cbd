/*
 * Enum extension methods that return the text of a member's localized description or tooltip
 * attribute, falling back to the member name or an empty string.
 */
using System;
using System.Reflection;

namespace LicenseCheckUtils
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The member's LocalizedDescription text, else its name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var attribute = GetAttribute<LocalizedDescriptionAttribute>(value);
            return attribute != null ? attribute.Description : value.ToString();
        }

        /// <summary>
        /// The member's LocalizedToolTip text, else an empty string.
        /// </summary>
        public static string GetToolTip(this Enum value)
        {
            var attribute = GetAttribute<LocalizedToolTipAttribute>(value);
            return attribute != null ? attribute.ToolTip : string.Empty;
        }

        private static T GetAttribute<T>(Enum value) where T : Attribute
        {
            // An undefined number or a combined flags value names no single field, so GetField
            // returns null here and both callers take their fallback text.
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field == null ? null : (T)Attribute.GetCustomAttribute(field, typeof(T));
        }
    }
}
