// Stand-in for EO.WebBrowser (embedded browser, not served): a download about to start.
using System;

namespace EO.WebBrowser
{
	public class BeforeDownloadEventArgs : EventArgs
	{
		public BeforeDownloadEventArgs(DownloadItem item) { Item = item; FilePath = item.FullPath; }

		public DownloadItem Item { get; }
		public bool ShowDialog { get; set; } = true;
		public string FilePath { get; set; }
	}
}
