/*
 * String helpers for fixed-length chunking and for pulling error codes out of message text. An
 * error code here is one of the ResourceCode names' initial letters followed by digits.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using RenriRix.Enums;
using RenriRix.Handlers;

namespace RenriRix.Extensions
{
	public static class StringExtensions
	{
		/// <summary>
		/// Built once from the enum as a regex character class of the distinct upper-cased first
		/// letters of all ResourceCode names, so only those capitals start a match.
		/// </summary>
		private static string ResourceCodeInitialLettersRegex { get; } =
			"[" + string.Join("", Enum.GetNames(typeof(ResourceCode)).ToList().ConvertAll(name => name.ToUpper()[0]).Distinct()) + "]";

		public static string[] Split(this string str, int seqLength)
		{
			if (seqLength <= 0)
			{
				throw new ArgumentOutOfRangeException(nameof(seqLength), $"{seqLength} is must be greater than zero.");
			}

			int strLength = str.Length;
			// Example: length 7 and seqLength 3 give 3 parts of 3, 3 and 1 characters; an empty
			// string gives one empty part.
			int parts = (strLength + seqLength) / seqLength;
			int startIndex = 0;
			var resultArray = new string[parts];

			for (int i = 0; i < parts; i++)
			{
				int length = seqLength;
				if (i == parts - 1)
				{
					length = strLength - i * seqLength;
				}

				resultArray[i] = str.Substring(startIndex, length);
				startIndex += length;
			}

			return resultArray;
		}

		public static string ExtractFirstErrorCodeFromMessage(this string errorMsg)
		{
			if (string.IsNullOrEmpty(errorMsg))
			{
				return null;
			}

			MatchCollection result =
				Regex.Matches(errorMsg, ResourceCodeInitialLettersRegex + "[0-9]+");
			if (result.Count > 0)
			{
				// Only the first match counts, e.g. "failed with E123, then W7" gives "E123" when
				// E is one of the initial letters.
				return result[0].Value;
			}

			return null;
		}

		internal static ResourceCode? TryExtractFirstResourceCodeFromMessage(this string errorMsg)
		{
			string errorCode = errorMsg.ExtractFirstErrorCodeFromMessage();
			if (errorCode == null)
			{
				return null;
			}

			return errorCode.TryParseErrorCodeToResourceCode();
		}

		internal static ResourceCode? TryParseErrorCodeToResourceCode(this string errorCode)
		{
			ResourceCode? resourceCode = null;
			try
			{
				int value;
				if (!string.IsNullOrEmpty(errorCode) && errorCode.Length > 0 &&
					int.TryParse(errorCode.Substring(1).TrimStart('0'), out value) && Enum.IsDefined(typeof(ResourceCode), value))
				{
					resourceCode = (ResourceCode)value;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.LogError(ex);
			}

			return resourceCode;
		}
	}
}
