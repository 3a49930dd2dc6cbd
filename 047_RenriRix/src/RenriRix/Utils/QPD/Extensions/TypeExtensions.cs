/*
 * Classifies types for QPD attributes as simple (primitive, string or enum), array-like or
 * complex, and finds their element types.
 */
using System;
using System.Collections;
using System.Linq;

namespace RenriRix.Utils.QPD.Extensions
{
	public static class TypeExtensions
	{
		public static bool IsSimpleTypeInQpd(this Type type)
		{
			return type.IsPrimitive || type == typeof(string) || type.IsEnum;
		}

		public static bool IsArrayInQpd(this Type type)
		{
			// String implements IEnumerable but is excluded as simple; List<int> counts as
			// array-like through IEnumerable.
			return (type.IsArray && type.HasElementType) || (!IsSimpleTypeInQpd(type) && typeof(IEnumerable).IsAssignableFrom(type));
		}

		public static bool IsComplexTypeInQpd(this Type type)
		{
			return type.IsClass && !IsSimpleTypeInQpd(type) && !IsArrayInQpd(type);
		}

		public static bool IsSimpleTypeArrayInQpd(this Type type)
		{
			return IsArrayInQpd(type) &&
					IsSimpleTypeInQpd(GetElementType(type));
		}

		public static bool IsComplexTypeArrayInQpd(this Type type)
		{
			return IsArrayInQpd(type) &&
					IsComplexTypeInQpd(GetElementType(type));
		}

		public static Type GetElementTypeInQpd(this Type type)
		{
			// Only real arrays get an element type here, so List<int> gives null although it
			// counts as array-like.
			if (!type.IsArray)
			{
				return null;
			}
			return GetElementType(type);
		}

		private static Type GetElementType(Type type)
		{
			// Falls back to the first generic argument: List<int> yields int, while a non-generic
			// collection such as ArrayList yields null.
			return type.GetElementType() ?? type.GetGenericArguments().FirstOrDefault();
		}
	}

}
