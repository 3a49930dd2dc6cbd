// Stand-in for EO.WebBrowser (embedded browser, not served): a download state change.
using System;

namespace EO.WebBrowser
{
	public class DownloadEventArgs : EventArgs
	{
		public DownloadEventArgs(DownloadItem item) { Item = item; }

		public DownloadItem Item { get; }
	}
}
