using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Features.Common
{
	/// <summary>
	/// A Command provides common implementation for commands working with element updates
	/// </summary>
	public class UpdateParametersBase : FeatureImplementationBase
	{
		/// <summary>
		/// Class represents a manual user exception type when update operation is failed. This exception
		/// describes exact actions operation should make, include above details: showing message, writing
		/// journal entry, output trace message, etc.
		/// </summary>
		protected class UpdateParametersInvalidOperationException : Exception
		{
			/// <summary>
			/// Create a new instance of <c>UpdateParametersInvalidOperationException</c>
			/// <param name="message">Error message</param>
			/// <param name="fullMessage">Detailed error message</param>
			/// <param name="isInternalProcessingError">if true, adds internal processing error</param>
			/// <param name="writeJournal">if true write journal extry</param>
			/// <param name="writeTrace"> if true write trace message</param>
			/// <param name="traceLevel"> trace message level</param>
			/// <param name="addOperationMessage"> add error message to failed operation info</param>
			/// <param name="messageCode">Local message identifier</param>
			/// <param name="resultType">operation result type</param>
			/// </summary>
			public UpdateParametersInvalidOperationException(string message,
				string fullMessage,
				bool isInternalProcessingError,
				bool writeJournal,
				bool writeTrace,
				MTraceLevel traceLevel,
				bool addOperationMessage,
				int messageCode,
				CRevResultMessage.ResultType resultType)
				: base(message)
			{
				FullMessage = fullMessage;
				IsInternalProcessingError = isInternalProcessingError;
				WriteJournal = writeJournal;
				WriteTrace = writeTrace;
				TraceLevel = traceLevel;
				AddOperationMessage = addOperationMessage;
				MessageCode = messageCode;
				ResultType = resultType;
			}

			public string FullMessage { get; }

			public bool IsInternalProcessingError { get; }

			public bool WriteJournal { get; }

			public bool WriteTrace { get; }

			public MTraceLevel TraceLevel { get; }

			public bool AddOperationMessage { get; }

			public int MessageCode { get; }

			public CRevResultMessage.ResultType ResultType { get; }
		}

		/// <summary>
		/// When false the class runs inside another operation, and the error dialog in ShowResults
		/// is not shown.
		/// </summary>
		protected readonly bool IsUsedAsSeparateCommand;

		public UpdateParametersBase(UIApplication uiApp)
			: this(uiApp, true)
		{
		}


		public UpdateParametersBase(UIApplication uiApp, bool usedAsOwnCommand)
			: base(uiApp)
		{
			NotAccessCount = 0;
			UpdatedCount = 0;
			IsUsedAsSeparateCommand = usedAsOwnCommand;
			OperationalResult = new CRevOperationResult();
		}

		/// <summary>
		/// Gets or sets the operational result of update elements operation.
		/// </summary>
		public CRevOperationResult OperationalResult { get; set; }

		protected int NotAccessCount { get; set; }

		protected int UpdatedCount { get; set; }

		/// <summary>
		/// Performs an update of selected elements parameters.
		/// </summary>
		/// <returns>false if no elements could be fetched, otherwise true</returns>
		public override bool Do()
		{
			using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
			{
				// Fetch elements by current e.g. selection
				var elements = FetchElements();
				// Null means there is nothing to work on; an empty list still runs the update and
				// reports zero counts.
				if (elements == null)
				{
					return false;
				}

				// Counters are reset on every run so repeated calls on the same instance do not
				// add up.
				UpdatedCount = 0;
				NotAccessCount = 0;

				UpdateElements(elements);

				ShowResults();

				MTrace.WriteLine(MTrace.Note, $"elements updated: {UpdatedCount}, Not updated: {NotAccessCount}");

				return true;
			}
		}

		protected void SetResultMessage(Element elem, UpdateParameterResultEnum result)
		{
			// Stays -1 when GetResultValues has no localized id, in which case the default text is
			// used.
			int messageId = -1;
			string messageStr;
			CRevResultMessage.ResultType resultType;
			GetResultValues(result, out messageId, out messageStr, out resultType);

			// A deleted or otherwise invalid element cannot be attached to the message, so only
			// the text is recorded.
			if (elem != null && elem.IsValidObject)
			{
				OperationalResult?.addResultMessage(CRevString.localStr(messageId, messageStr), messageId, resultType,
					elem);

				MTrace.WriteLine(MTrace.Note, $"Element {ElemId.GetValue(elem.Id)} updated, result: {messageId}");
			}
			else
			{
				OperationalResult?.addResultMessage(CRevString.localStr(messageId, messageStr), messageId, resultType);
				MTrace.WriteLine(MTrace.Note, $"Element update failed, result: {messageId}");
			}
		}

		/// <summary>
		/// Gets elements that are going to be updated
		/// </summary>
		/// <returns>Elements to update</returns>
		protected virtual List<Element> FetchElements()
		{
			// The default returns an empty list, so a derived class that does not override this
			// still completes with zero updates.
			return new List<Element>();
		}

		/// <summary>
		/// Updates parameters of Revit elements. Actual mechanism depends if the operation called from command
		/// or existing transaction
		/// </summary>
		/// <param name="elementList">Elements to update.</param>
		protected virtual void UpdateElements(List<Element> elementList)
		{
			// Elements could be updated directly from BelviLix settings or indirectly to sync to corresponding
			// elements. Because corresponding elements update type can be the same type as original element the
			// method is accessible here.
		}

		/// <summary>
		/// Shows the results of element updates.
		/// </summary>
		protected virtual void ShowResults()
		{
			using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
			{
				string sUpdated = CRevString.localStr((int)CommonTxtId.IDS_NUM_ELEMS_UPDATED,
					"Number of elements updated:");
				string sNotUpdated = CRevString.localStr((int)CommonTxtId.IDS_NUM_ELEMS_NOT_UPDATED,
					"Number of unaccessible elements:");
				string s = $"{sUpdated} {UpdatedCount}\n{sNotUpdated} {NotAccessCount}";

				// The error dialog appears only for a standalone command that skipped at least one
				// element; successes are only traced.
				if (IsUsedAsSeparateCommand && NotAccessCount > 0)
				{
					// Inform user
					CRevUIUtils.errMsg(0, s);
				}

				MTrace.WriteLine(MTrace.Note, s);
			}
		}

		protected void WriteJournalException(string additionalInfo)
		{
			using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
			{
				Document.Application.WriteJournalComment("BelviLix exception:", true);
				// Only the header line is written for an empty or null detail.
				if (!String.IsNullOrEmpty(additionalInfo) && additionalInfo.Length > 0)
				{
					Document.Application.WriteJournalComment(additionalInfo, false);
				}
			}
		}

		/// <summary>
		/// Gets known update result values
		/// </summary>
		/// <param name="result">Update result</param>
		/// <param name="resultId">Message id if found, otherwise -1.</param>
		/// <param name="defaultText">Default error message.</param>
		/// <param name="resultType">Result type to use.</param>
		protected virtual void GetResultValues(UpdateParameterResultEnum result, out int resultId, out string defaultText,
			out CRevResultMessage.ResultType resultType)
		{
			// Updated keeps -1, so its text is always the default one.
			resultId = -1;

			if (result == UpdateParameterResultEnum.Updated)
			{
				defaultText = "Parameters updated";
				resultType = CRevResultMessage.ResultType.Successfull;
			}
			else if (result == UpdateParameterResultEnum.NoAccess)
			{
				defaultText = "No permission to update the element";
				resultId = (int)CommonTxtId.IDS_DispchConnError;
				resultType = CRevResultMessage.ResultType.Error;
			}
			else
			{
				defaultText = "Internal error";
				resultId = (int)CommonTxtId.IDS_SystemTypeUpdateFailed;
				resultType = CRevResultMessage.ResultType.Error;
			}
		}
	}
}
