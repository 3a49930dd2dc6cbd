using RenriRix.Utils.QPD.Data;
using System;

namespace RenriRix.Utils.QPD.Extensions
{
    public static class ProductAttributeExtensions
    {
        /// <summary>
        /// Parses the string into the attribute's fixed type. String-typed attributes store the
        /// text unchanged.
        /// </summary>
        public static void SetValueAccordingToType(this ProductAttribute productAttribute, string value)
        {
            var type = productAttribute.Type;
            if (type != typeof(string))
            {
                object parsed;
                if (type.IsPrimitive)
                {
                    // The parse result is not checked, so on failure whatever is left in parsed is
                    // stored as the value.
                    ParseUtils.TryParsePrimitive(value, type, out parsed, null);
                }
                else
                {
                    ParseUtils.TryParse(value, type, out parsed, null);
                }

                // This uses the untyped overload, which leaves an already fixed Type unchanged.
                productAttribute.SetValue(parsed);
            }
            else
            {
                productAttribute.SetValue<string>(value);
            }
        }
    }
}
