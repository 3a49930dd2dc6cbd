// Stand-in for EO.WebBrowser (embedded browser, not served): source kind of a page console message.
namespace EO.WebBrowser
{
	public enum ConsoleMessageType
	{
		Log,
		Network,
		Other,
	}
}
