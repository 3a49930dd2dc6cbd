// Stand-in for EO.WebBrowser (embedded browser, not served): a file being downloaded.
namespace EO.WebBrowser
{
	public class DownloadItem
	{
		public DownloadItem(string url, string mimeType, string fullPath) { Url = url; MimeType = mimeType; FullPath = fullPath; }

		public string Url { get; }
		public string MimeType { get; }
		public string FullPath { get; }
	}
}
