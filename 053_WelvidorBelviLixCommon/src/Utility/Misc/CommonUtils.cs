using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Added objects for general use.
    /// </summary>
    public static class CommonUtils
    {
        /// <summary>
        /// Can use this method to call property from class by only giving className/hierarchy as string parameter.
        /// </summary>
        /// <typeparam name="TProperty"> Get property of type. </typeparam>
        /// <param name="obj"> Parent object. </param>
        /// <returns> Returns list of IPropertyType. </returns>
        public static List<TProperty> GetAllPropertyOfType<TProperty>(object obj)
        {
            // Defaults to public instance properties only.
            return GetAllPropertyOfType<TProperty>(obj, false);
        }

        /// <summary>
        /// Get list of propertyies (by it's type [TProperty]), within obj.
        /// </summary>
        /// <typeparam name="TProperty"> Get property of type. </typeparam>
        /// <param name="obj"> Get object. </param>
        /// <param name="isPrivate">set true if PrivatePropertyType is used</param>
        /// <returns> Returns list of IPropertyType. </returns>
        public static List<TProperty> GetAllPropertyOfType<TProperty>(object obj, bool isPrivate)
        {
            // With isPrivate true only non-public members are returned, not public ones as well.
            // Static members are never included.
            BindingFlags filterFlags = isPrivate
                              ? BindingFlags.NonPublic | BindingFlags.Instance
                              : BindingFlags.Instance | BindingFlags.Public;
            return GetAllPropertyOfType<TProperty>(obj, filterFlags);
        }

        /// <summary>
        /// Get list of propertyies (by it's type [TProperty]), within obj.
        /// </summary>
        /// <typeparam name="TProperty"> Get property of type. </typeparam>
        /// <param name="obj"> Get object. </param>
        /// <param name="bindingFlags"> Set binding flags for properties.</param>
        /// <returns> Returns list of IPropertyType. </returns>
        public static List<TProperty> GetAllPropertyOfType<TProperty>(object obj, BindingFlags bindingFlags)
        {
            // Matches the exact property type only; properties typed as a subclass or implementing
            // type are not returned. Order follows GetProperties, which is not guaranteed. A null
            // obj throws.
            List<TProperty> propList = obj.GetType().GetProperties(bindingFlags)
                            .Where(prop => prop.PropertyType == typeof(TProperty))
                            .Select(pi => (TProperty)pi.GetValue(obj))
                            .ToList();
            return propList;
        }

        /// <summary>
        /// Can use this method to call field from class by only giving className/hierarchy as string parameter.
        /// </summary>
        /// <typeparam name="TField"> Get field of type. </typeparam>
        /// <param name="obj"> Parent object. </param>
        /// <returns> Returns list of IFieldType. </returns>
        public static List<TField> GetAllFieldOfType<TField>(object obj)
        {
            // Defaults to public instance fields only.
            return GetAllFieldOfType<TField>(obj, false);
        }

        /// <summary>
        /// Get list of field (by it's type [TField]), within obj.
        /// </summary>
        /// <typeparam name="TField"> Get property of type. </typeparam>
        /// <param name="obj"> Get object. </param>
        /// <param name="isPrivate">set true if PrivatePropertyType is used</param>
        /// <returns> Returns list of IPropertyType. </returns>
        public static List<TField> GetAllFieldOfType<TField>(object obj, bool isPrivate)
        {
            // With isPrivate true only non-public instance fields are returned. Static fields are
            // never included.
            BindingFlags filterFlags = isPrivate
                               ? BindingFlags.NonPublic | BindingFlags.Instance
                               : BindingFlags.Instance | BindingFlags.Public;
            return GetAllFieldOfType<TField>(obj, filterFlags);
        }

        /// <summary>
        /// Get list of field (by it's type [TField]), within obj.
        /// </summary>
        /// <typeparam name="TField"> Get field of type. </typeparam>
        /// <param name="obj"> Get object. </param>
        /// <param name="bindingFlags"> Set binding flags for fields.</param>
        /// <returns> Returns list of IPropertyType. </returns>
        public static List<TField> GetAllFieldOfType<TField>(object obj, BindingFlags bindingFlags)
        {
            // Exact field type match only. With NonPublic flags, compiler-generated backing fields
            // of auto-properties are included too, so those values also appear as properties.
            List<TField> propList = obj.GetType().GetFields(bindingFlags)
                            .Where(field => field.FieldType == typeof(TField))
                            .Select(pi => (TField)pi.GetValue(obj))
                            .ToList();
            return propList;
        }
    }
}
