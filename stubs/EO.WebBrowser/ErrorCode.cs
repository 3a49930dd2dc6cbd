// Stand-in for EO.WebBrowser (embedded browser, not served): result codes of navigation and download.
namespace EO.WebBrowser
{
	public enum ErrorCode
	{
		OK = 0,
		ERR_ABORTED = -3,
		ERR_OTHER = -1,
		ERR_FILE_NOT_FOUND = -6,
		ERR_CONNECTION_REFUSED = -102,
		ERR_NAME_NOT_RESOLVED = -105,
	}
}
