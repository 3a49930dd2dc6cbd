// Stand-in for EO.WebBrowser (embedded browser, not served): a response that may be downloaded instead of shown.
using System;

namespace EO.WebBrowser
{
	public class ShouldForceDownloadEventArgs : EventArgs
	{
		public ShouldForceDownloadEventArgs(string url, string mimeType) { Url = url; MimeType = mimeType; }

		public string Url { get; }
		public string MimeType { get; }
		public bool ForceDownload { get; set; }
	}
}
