// Stand-in for EO.WebBrowser (embedded browser, not served): a failed page load.
using System;

namespace EO.WebBrowser
{
	public class LoadFailedEventArgs : EventArgs
	{
		public LoadFailedEventArgs(ErrorCode errorCode, string errorMessage) { ErrorCode = errorCode; ErrorMessage = errorMessage; }

		public ErrorCode ErrorCode { get; }
		public string ErrorMessage { get; }
		public bool ShouldShowError { get; set; } = true;
		public bool DefaultMessageUsed { get; private set; }

		public void UseDefaultMessage() { DefaultMessageUsed = true; }
	}
}
