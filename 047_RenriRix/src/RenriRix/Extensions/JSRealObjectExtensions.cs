using EO.WebBrowser;
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace RenriRix.Extensions
{
	public static class JSRealObjectExtensions
	{
		/// <summary>
		/// Values matching this pattern are written without quotes. Integers must not have leading
		/// zeros, so "0" alone or "007" are quoted, while "0.5" and "-3" are not.
		/// </summary>
		private static string ValuePatterns = @"^(undefined|true|false|null|(-)?[1-9]{1}[0-9]*|(-)?(0|[1-9]{1}[0-9]*)\.[0-9]*)$";

		/// <summary>
		/// Builds a loose JSON-like text with unquoted property names and tab indentation. Nested
		/// objects are serialized recursively and their lines re-indented with one more tab.
		/// </summary>
		public static string Stringify(this JSRealObject obj, bool undefinedValuesAsNull = true)
		{
			if (obj == null)
			{
				throw new NullReferenceException("the object is null");
			}

			var propertyNames = obj.GetPropertyNames();
			var jsonString = "{\n";

			bool first = true;

			foreach (var propertyName in propertyNames)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					jsonString += ",\n";
				}

				var value = obj[propertyName];

				if (value is JSRealObject valueObject)
				{
					jsonString = $"{jsonString}\t{propertyName}:";
					foreach (var row in valueObject.Stringify().Split('\n'))
					{
						jsonString = $"{jsonString}\n\t{row}";
					}
				}
				else
				{
					// if the value is null, use null. Otherwise use the object's ToString() method to recieve a string we can check
					string stringRepresentation = value != null ? value.ToString() : "null";

					// check what type the value might be and package it as string if needed
					bool valueMatchesPattern = Regex.IsMatch(stringRepresentation, ValuePatterns);
					if (!valueMatchesPattern) // This object is no primitive type. We wrap them in ""
					{
						stringRepresentation = "\"" + stringRepresentation + "\"";
					}
					else if(undefinedValuesAsNull && stringRepresentation.ToLower() == "undefined")
					{
						stringRepresentation = "null";
					}

					// Example: property x with value 12 gives "\tx: 12"; value abc gives "\tx:
					// \"abc\"".
					jsonString = $"{jsonString}{'\t'}{propertyName}: {stringRepresentation}";
				}
			}

			jsonString = $"{jsonString}\n}}";

			return jsonString;
		}
	}
}
