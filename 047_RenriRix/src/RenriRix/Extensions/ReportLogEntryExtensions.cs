/*
 * Takes the first error code out of a log entry's message and turns its digits after the leading
 * letter into a ResourceCode; a null entry or message yields null.
 */
using RenriRix.Data.Report;
using RenriRix.Enums;

namespace RenriRix.Extensions
{
	public static class ReportLogEntryExtensions
	{
		internal static string TryExtractErrorCodeFromMessage(this ReportLogEntry entry)
		{
			return entry?.Message?.ExtractFirstErrorCodeFromMessage();
		}

		internal static ResourceCode? TryExtractResourceCodeFromMessage(this ReportLogEntry entry)
		{
			ResourceCode? resourceCode = null;
			string errorCode = entry.TryExtractErrorCodeFromMessage();
			if (!string.IsNullOrEmpty(errorCode) && errorCode.Length > 0)
			{
				int resCodeValue;
				// Any parsed number is cast, even one that isn't a defined ResourceCode member.
				if (int.TryParse(errorCode.Substring(1), out resCodeValue))
				{
					resourceCode = (ResourceCode)resCodeValue;
				}
			}

			return resourceCode;
		}
	}
}
