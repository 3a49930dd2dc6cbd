/*
 * Parses text into a ProductAttribute's current type and stores the result.
 */
using RenriRix.Utils.QPD.Data;
using System;

namespace RenriRix.Utils.QPD.Extensions
{
    public static class ProductAttributeExtensions
    {
        public static void SetValueAccordingToType(this ProductAttribute productAttribute, string value)
        {
            var type = productAttribute.Type;
            // String attributes store the text unchanged; primitives go through
            // ParseUtils.TryParsePrimitive, and every other type, including object for an untyped
            // attribute, goes through ParseUtils.TryParse.
            if (type != typeof(string))
            {
                object parsed;
                bool isParsed;
                if (type.IsPrimitive)
                {
                    isParsed = ParseUtils.TryParsePrimitive(value, type, out parsed, null);
                }
                else
                {
                    isParsed = ParseUtils.TryParse(value, type, out parsed, null);
                }

                // Text that does not parse leaves the attribute as it was and is reported.
                if (!isParsed)
                    throw new FormatException($"'{value}' is not a valid {type.Name} value for attribute '{productAttribute.AttributeName}'.");

                // SetValue(object) stores the parsed value without reassigning a type that is
                // already fixed.
                productAttribute.SetValue(parsed);
            }
            else
            {
                productAttribute.SetValue<string>(value);
            }
        }
    }
}
