/*
 * Wraps Convert.ChangeType in Try-style methods that return false instead of throwing and then
 * leave the result at its default. There are generic and Type-based forms, each with or without a
 * format provider. The Primitive forms differ on enums: the generic one parses them by name, and
 * the Type-based one always returns false for them.
 */
using System;

namespace RenriRix.Utils
{
    public static class ParseUtils
    {
        public static bool TryParse<T>(string str, out T result, IFormatProvider formatProvider = null)
        {
            // The default is set first, so the out value is defined even when conversion fails.
            result = default(T);
            var type = typeof(T);
            try
            {
                // Without a provider, ChangeType uses the current culture, so "1,5" and "1.5" can
                // convert differently. A null string fails for value types and gives null for
                // reference types.
                if (formatProvider == null) result = (T)Convert.ChangeType(str, type);
                else result = (T)Convert.ChangeType(str, type, formatProvider);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool TryParse(string str, Type type, out object result, IFormatProvider formatProvider = null)
        {
            // GetDefault gives 0 for int rather than null, so a failed value-type parse still
            // returns a usable value.
            result = GetDefault(type);
            try
            {
                if (formatProvider == null) result = Convert.ChangeType(str, type);
                else result = Convert.ChangeType(str, type, formatProvider);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static bool TryParsePrimitive<T>(string str, out T result, IFormatProvider formatProvider = null) where T : struct
        {
            result = default(T);
            Type typeParameterType = typeof(T);
            try
            {
                if (typeParameterType.IsEnum)
                {
                    // Case is ignored, so "red" matches a member named Red.
                    return Enum.TryParse(str, true, out result);
                }

                if (formatProvider == null) result = (T)Convert.ChangeType(str, typeParameterType);
                else result = (T)Convert.ChangeType(str, typeParameterType, formatProvider);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool TryParsePrimitive(string str, Type type, out object result, IFormatProvider formatProvider = null)
        {
            result = GetDefault(type);
            try
            {
                if (type.IsEnum)
                {
                    // Thrown on purpose and caught below, so enum types always return false here.
                    throw new NotSupportedException();
                }

                if (formatProvider == null) result = Convert.ChangeType(str, type);
                else result = Convert.ChangeType(str, type, formatProvider);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static object GetDefault(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }
    }
}
