/*
 * Reads an attribute's JSON text as a typed object, choosing the target type from the attribute
 * name and whether the text is a JSON array.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Utils;
using Newtonsoft.Json;

namespace RenriRix.Extensions
{
	public static class ModifiedQpdAttributeExtensions
	{
		public static T GetComplexValue<T>(this ModifiedQpdAttribute mod)
		{
			var value = mod.GetComplexValue();
			// A null result gives default(T), such as null for a class or 0 for an int; otherwise
			// the object is cast, which throws if it is not a T.
			return (value == null) ? default(T) : (T) value;
		}

		public static object GetComplexValue(this ModifiedQpdAttribute mod)
		{
			return mod.GetComplexValue(out _);
		}

		public static object GetComplexValue(this ModifiedQpdAttribute mod, out Type type)
		{
			type = null;
			// Null or empty text returns null and leaves the out type null, so no type lookup
			// runs.
			if (string.IsNullOrEmpty(mod.Value))
			{
				return null;
			}

			// Text wrapped in square brackets, such as "[1,2]", asks for the array form of the
			// type.
			bool asArray = mod.Value.StartsWith("[") && mod.Value.EndsWith("]");
			type = TryGetQpdTypeForAttribute(mod.Name, asArray);
			return JsonConvert.DeserializeObject(mod.Value, type);
		}

		private static Type TryGetQpdTypeForAttribute(string attrName, bool asArray)
		{
			return Utils.QPD.eaid.TryGetComplexTypeForAttribute(attrName, asArray);
		}
		[Obsolete]
		private static Type GetQpdClass(string type, bool asArray)
		{
			var retVal = Utils.QPD.eaid.TryGetComplexType(type, asArray);
			if (retVal == null)
			{
				throw new ArgumentException($"Argument '{type}' is not valid QPD complex type class!", nameof(type));
			}
			return retVal;
		}
		
	}
}
