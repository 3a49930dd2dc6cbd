using System;
using System.Reflection;

namespace RenriRix.Utils
{
    /// <summary>
    /// Provides utility methods for working with types in C#.
    /// </summary>
    public static class TypeUtils
    {
        /// <summary>
        /// Converts an instance of a base type to an instance of a derived type.
        /// </summary>
        /// <typeparam name="TBase">The base type.</typeparam>
        /// <typeparam name="TDerived">The derived type.</typeparam>
        /// <param name="tBase">The base type instance to convert.</param>
        /// <param name="bindingFlags">The binding flags used to enumerate the type's properties.</param>
        /// <returns>The converted derived type instance.</returns>
        public static TDerived ToDerived<TBase, TDerived>(TBase tBase, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static)
            where TDerived : TBase, new()
        {
            // The parameterless constructor required by the new() constraint supplies the starting
            // state; properties without a readable and writable match in TBase keep their
            // constructor values.
            TDerived tDerived = new();

            // Only properties declared on or inherited by TBase are copied, so members added by
            // TDerived are never touched here.
            foreach (PropertyInfo propertyInfo in typeof(TBase).GetProperties(bindingFlags))
            {
                // The derived property is looked up by name with the same flags; a missing match
                // is skipped rather than treated as an error.
                if (propertyInfo.CanRead && propertyInfo.CanWrite)
                    typeof(TDerived).GetProperty(propertyInfo.Name, bindingFlags)?.SetValue(tDerived, propertyInfo.GetValue(tBase, null), null);
            }

            return tDerived;
        }

        /// <summary>
        /// Casts the object to the specified type.
        /// </summary>
        /// <typeparam name="T">The type to cast the object to.</typeparam>
        /// <param name="obj">The object to cast.</param>
        /// <returns>The casted object.</returns>
        public static T CastTo<T>(this object? obj) => (T)CastTo(obj, typeof(T))!;

        /// <summary>
        /// Casts the given object to the specified type.
        /// </summary>
        /// <param name="obj">The object to cast.</param>
        /// <param name="toType">The type to cast the object to.</param>
        /// <returns>The casted object.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the conversion to a primitive type is not supported.</exception>
        public static object? CastTo(this object? obj, Type toType)
        {
            // A null input becomes default(T), so a value type such as int yields 0 instead of
            // throwing.
            if (obj is null)
                return toType.GetDefault();

            Type fromType = obj!.GetType();

            // An identical runtime type is returned unchanged, skipping any conversion.
            if (fromType == toType)
                return obj;

            if (fromType.IsPrimitive)
            {
                // Type.Name is always the CLR name such as "Int32", so the lowercase C# keyword
                // labels never match and only the CLR labels take effect.
                switch (toType.Name)
                {
                    case "char":
                    case "Char":
                        return Convert.ToChar(obj);
                    case "byte":
                    case "Byte":
                        return Convert.ToByte(obj);
                    case "short":
                    case "Int16":
                        return Convert.ToInt16(obj);
                    case "int":
                    case "Int32":
                        return Convert.ToInt32(obj);
                    case "long":
                    case "Int64":
                        return Convert.ToInt64(obj);
                    case "ushort":
                    case "UInt16":
                        return Convert.ToUInt16(obj);
                    case "uint":
                    case "UInt32":
                        return Convert.ToUInt32(obj);
                    case "ulong":
                    case "UInt64":
                        return Convert.ToUInt64(obj);
                    case "decimal":
                    case "Decimal":
                        return Convert.ToDecimal(obj);
                    case "float":
                    case "Single":
                        return Convert.ToSingle(obj);
                    case "double":
                    case "Double":
                        return Convert.ToDouble(obj);
                    // String is not a primitive, but a primitive source can still be turned into
                    // text here, e.g. 5 becomes "5".
                    case "string":
                    case "String":
                        return Convert.ToString(obj);
                    default:
                        // Other targets from a primitive source, such as Boolean or an enum, end
                        // here instead of reaching ChangeType.
                        throw new ArgumentOutOfRangeException($"Unsupported primitive type conversion {toType.Name}");
                }
            }

            // Non-primitive sources like string or decimal go through IConvertible; values that do
            // not implement it throw InvalidCastException.
            return Convert.ChangeType(obj, toType);
        }

        /// <summary>
        /// Gets the default value for the specified type.
        /// </summary>
        /// <param name="type">The type to get the default value for.</param>
        /// <returns>The default value for the specified type.</returns>
        public static object? GetDefault(this Type type) => type.IsValueType ? Activator.CreateInstance(type)! : null;
    }
}
