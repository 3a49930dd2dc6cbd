/*
 * Translates between the program's enums: console severities and error levels, error levels and
 * resource codes, controller types and app types, and browse results and end statuses. It also
 * sorts insert states into download-phase and insert-phase states with their failure ends, maps
 * them to cancelled or failed outcomes, and picks the text resource that describes each state.
 */
using System;
using System.Windows;
using RenriRix.Enums;
using EO.WebBrowser;
using RenriRix.Handlers;

namespace RenriRix.Extensions
{
	public static class EnumExtensions
	{
		/// <summary>
		/// Debug and Verbose both become INFO, so mapping back with ToConsoleMessageSeverity turns
		/// Debug into Verbose; any other severity throws.
		/// </summary>
		public static ErrorLevel ToErrorLevel(this ConsoleMessageSeverity severity)
		{
			switch (severity)
			{
				case ConsoleMessageSeverity.Debug:
				case ConsoleMessageSeverity.Verbose:
					return ErrorLevel.INFO;
				case ConsoleMessageSeverity.Warning:
					return ErrorLevel.WARNING;
				case ConsoleMessageSeverity.Error:
					return ErrorLevel.ERROR;
				default:
					throw new ArgumentOutOfRangeException(nameof(severity), severity, null);
			}
		}

		/// <summary>
		/// FATAL and ERROR both become Error, so a round trip through ToErrorLevel returns ERROR
		/// for a FATAL start.
		/// </summary>
		public static ConsoleMessageSeverity ToConsoleMessageSeverity(this ErrorLevel level)
		{
			switch (level)
			{
				case ErrorLevel.FATAL:
					return ConsoleMessageSeverity.Error;
				case ErrorLevel.ERROR:
					return ConsoleMessageSeverity.Error;
				case ErrorLevel.WARNING:
					return ConsoleMessageSeverity.Warning;
				case ErrorLevel.INFO:
					return ConsoleMessageSeverity.Verbose;
				default:
					throw new ArgumentOutOfRangeException(nameof(level), level, null);
			}
		}

		/// <summary>
		/// Returns the generic resource code for each level; any other value throws after the
		/// switch.
		/// </summary>
		public static ResourceCode GetDefaultResourceCode(this ErrorLevel level)
		{
			switch (level)
			{
				case ErrorLevel.FATAL:
					return ResourceCode.FatalErrorDefault;
				case ErrorLevel.ERROR:
					return ResourceCode.ErrorDefault;
				case ErrorLevel.WARNING:
					return ResourceCode.WarningDefault;
				case ErrorLevel.INFO:
					return ResourceCode.InfoDefault;
			}
			throw new ArgumentOutOfRangeException(nameof(level), level, null);
		}

		public static ErrorLevel GetErrorLevel(this ResourceCode code)
		{
			// The level comes from the first letter of the code's enum name, upper-cased:
			// FatalErrorDefault gives F and FATAL, WarningDefault gives W and WARNING, while
			// InfoDefault or any Label code falls to INFO. Renaming a member can therefore change
			// its level.
			switch (code.ToString().ToUpper()[0])
			{
				case 'F':
					return ErrorLevel.FATAL;
				case 'E':
					return ErrorLevel.ERROR;
				case 'W':
					return ErrorLevel.WARNING;
				default:
					return ErrorLevel.INFO;
			}
		}

		public static string GetErrorCode(this ResourceCode resCode)
		{
			return ResourceHandler.GetErrorCode(resCode);
		}

		public static AppType ToAppType(this MCCType type)
		{
			switch (type)
			{
				// A plain PureController maps to Unknown, like MCCType.Unknown itself; every other
				// listed member has its own app type, and unlisted values throw.
				case MCCType.PureController:
				case MCCType.Unknown:
					return AppType.Unknown;
				case MCCType.PureControllerTestApp:
					return AppType.TestApplication;
				case MCCType.PureControllerMCACA:
					return AppType.BelviLixForAutoCAD;
				case MCCType.PureControllerMCREV:
					return AppType.BelviLixForRevit;
				case MCCType.PureControllerMCBRX:
					return AppType.BelviLixForBricsCAD;
				case MCCType.ConnectForAutoCAD:
					return AppType.ConnectForAutoCAD;
				case MCCType.ConnectForRevit:
					return AppType.ConnectForRevit;
				case MCCType.ConnectForBricsCAD:
					return AppType.ConnectForBricsCAD;
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		public static bool IsSuccessful(this InsertState state) => state == InsertState.Inserted;

		/// <summary>
		/// DownloadFailed and InsertFailed are the only failure states; IsCompleted adds Inserted
		/// to them.
		/// </summary>
		public static bool HasFailed(this InsertState state) => state == InsertState.DownloadFailed || state == InsertState.InsertFailed;

		public static bool IsCompleted(this InsertState state) => state == InsertState.Inserted || state.HasFailed();

		/// <summary>
		/// True only for the three download-phase states, the same ones ToCanceledState turns into
		/// DownloadFailed.
		/// </summary>
		public static bool NeedsToBeFinalized(this InsertState state) => state == InsertState.NotStarted || state == InsertState.Downloading || state == InsertState.Downloaded;

		/// <summary>
		/// Gives the end state a cancelled item takes: download-phase states become DownloadFailed,
		/// Finalized and Inserting become InsertFailed, and states that are already final come back
		/// unchanged. Unknown has no mapping and throws.
		/// </summary>
		public static InsertState ToCanceledState(this InsertState state)
		{
			switch (state)
			{
				case InsertState.Unknown:
					throw new NotSupportedException($"There is no failed state defined for {state}!");
				case InsertState.NotStarted:
				case InsertState.Downloading:
				case InsertState.Downloaded:
					return InsertState.DownloadFailed;
				case InsertState.Finalized:
				case InsertState.Inserting:
					return InsertState.InsertFailed;
				case InsertState.DownloadFailed:
				case InsertState.InsertFailed:
				case InsertState.Inserted:
					return state;
				default:
					throw new ArgumentOutOfRangeException(nameof(state), $"The value ${state} is out of range.");
			}
		}

		/// <summary>
		/// Unlike cancelling, a failure is defined only while work is active: Downloading gives
		/// DownloadFailed and Inserting gives InsertFailed, failed states stay as they are, and
		/// resting states such as NotStarted, Downloaded, Finalized or Inserted throw
		/// NotSupportedException.
		/// </summary>
		public static InsertState ToFailedState(this InsertState state)
		{
			switch (state)
			{
				case InsertState.Unknown:
				case InsertState.NotStarted:
				case InsertState.Downloaded:
				case InsertState.Finalized:
				case InsertState.Inserted:
					throw new NotSupportedException($"There is no failed state defined for {state}!");
				case InsertState.Downloading:
					return InsertState.DownloadFailed;
				case InsertState.Inserting:
					return InsertState.InsertFailed;
				case InsertState.DownloadFailed:
				case InsertState.InsertFailed:
					return state;
				default:
					throw new ArgumentOutOfRangeException(nameof(state), $"The value ${state} is out of range.");
			}
		}

		public static bool IsVariantInsert(this InsertType type)
		{
			// Only the two Qpd variant types count; every other insert type gives false.
			return type == InsertType.QpdVariant || type == InsertType.QpdVariantWithLod;
		}

		public static FunctionEndStatus ToFunctionEndStatus(this BrowseResultType resultType)
		{
			// Each result maps to the status of the same name; any value outside the five throws
			// after the switch.
			switch (resultType)
			{
				case BrowseResultType.Unknown:
					return FunctionEndStatus.Unknown;
				case BrowseResultType.Success:
					return FunctionEndStatus.Success;
				case BrowseResultType.Failed:
					return FunctionEndStatus.Failed;
				case BrowseResultType.Switch:
					return FunctionEndStatus.Switch;
				case BrowseResultType.Cancel:
					return FunctionEndStatus.Cancel;
			}
			throw new ArgumentOutOfRangeException(nameof(resultType), resultType, null);
		}

		public static bool IsCompleted(this BrowseResultType type)
		{
			// Switch and Unknown are not completed results; only Success, Failed and Cancel are.
			return type == BrowseResultType.Success || type == BrowseResultType.Failed || type == BrowseResultType.Cancel;
		}

		/// <summary>
		/// Picks one text resource per state and passes localized through to ResourceHandler.
		/// isCancel matters only for the two failed states, choosing the cancelled wording, so
		/// InsertFailed with isCancel true gives the insert-cancelled label.
		/// </summary>
		public static string GetDescription(this InsertState state, bool isCancel = false, bool localized = true)
		{
			switch (state)
			{
				case InsertState.Unknown:
					return ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionUnknown, localized);
				case InsertState.NotStarted:
					return ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionNotStarted, localized);
				case InsertState.Downloading:
					return ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionDownloading, localized);
				case InsertState.DownloadFailed:
					return
						isCancel
							? ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionDownloadCancelled, localized)
							: ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionDownloadFailed, localized);
				case InsertState.Downloaded:
					return ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionDownloaded, localized);
				case InsertState.Finalized:
					return ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionFinalized, localized);
				case InsertState.Inserting:
					return ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionInserting, localized);
				case InsertState.InsertFailed:
					return
						isCancel
							? ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionInsertCancelled, localized)
							: ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionInsertFailed, localized);
				case InsertState.Inserted:
					return ResourceHandler.GetTextResource(ResourceCode.LabelProductInsertStateDescriptionInserted, localized);
				default:
					throw new ArgumentOutOfRangeException(nameof(state), state.ToString(), "The give 'state' argument value is not supported.");
			}
		}

		/// <summary>
		/// Only Cancelled counts as a cancel; every other result type gives false.
		/// </summary>
		public static bool IsCancel(this BelviLixApiResultType result) => (result == BelviLixApiResultType.Cancelled);
	}
}
