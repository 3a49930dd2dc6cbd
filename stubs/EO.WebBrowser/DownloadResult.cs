// Stand-in for EO.WebBrowser (embedded browser, not served): the result of a download to a file.
namespace EO.WebBrowser
{
	public class DownloadResult
	{
		internal DownloadResult(ErrorCode errorCode, string fileName) { ErrorCode = errorCode; FileName = fileName; }

		public ErrorCode ErrorCode { get; }
		public string FileName { get; }
	}
}
