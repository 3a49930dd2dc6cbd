using System;
using RenriRix.Enums;

namespace RenriRix.Exceptions
{
	/// <summary>
	/// An error of the controller with its code, the text for the user, the text for the log and its level.
	/// </summary>
	public class MCCException : Exception
	{
		public MCCException(string errorCode, string messageToUser, string logMessage, ErrorLevel errorLevel)
			: base(messageToUser)
		{
			ErrorCode = errorCode;
			DeveloperMessage = logMessage;
			ErrorLevel = errorLevel;
		}

		public MCCException(string errorCode, string messageToUser, string logMessage, ErrorLevel errorLevel, Exception innerException)
			: base(messageToUser, innerException)
		{
			ErrorCode = errorCode;
			DeveloperMessage = logMessage;
			ErrorLevel = errorLevel;
		}

		public string ErrorCode { get; }

		public string FriendlyMessage => Message;

		public string DeveloperMessage { get; }

		public ErrorLevel ErrorLevel { get; }

		public ErrorLevel Level => ErrorLevel;

		/// <summary>Set once the error has been shown or logged, so it is not handled twice.</summary>
		public bool IsHandled { get; set; }

		public bool? ReportException { get; set; }
	}
}
