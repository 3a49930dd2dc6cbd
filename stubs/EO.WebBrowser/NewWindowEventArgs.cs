// Stand-in for EO.WebBrowser (embedded browser, not served): a page asking for a new window.
using System;

namespace EO.WebBrowser
{
	public class NewWindowEventArgs : EventArgs
	{
		public NewWindowEventArgs(string targetUrl) { TargetUrl = targetUrl; }

		public string TargetUrl { get; }
	}
}
