// Stand-in for EO.WebBrowser (embedded browser, not served): a finished page load.
using System;

namespace EO.WebBrowser
{
	public class LoadCompletedEventArgs : EventArgs
	{
		public LoadCompletedEventArgs(int httpStatusCode) { HttpStatusCode = httpStatusCode; }

		public int HttpStatusCode { get; }
	}
}
