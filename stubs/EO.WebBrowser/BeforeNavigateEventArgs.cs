// Stand-in for EO.WebBrowser (embedded browser, not served): a navigation about to start.
using System;

namespace EO.WebBrowser
{
	public class BeforeNavigateEventArgs : EventArgs
	{
		public BeforeNavigateEventArgs(string newUrl, bool isMainFrame) { NewUrl = newUrl; IsMainFrame = isMainFrame; }

		public string NewUrl { get; }
		public bool IsMainFrame { get; }
		public bool Cancel { get; set; }
	}
}
