// Stand-in for EO.WebBrowser (embedded browser, not served): severity of a page console message.
namespace EO.WebBrowser
{
	public enum ConsoleMessageSeverity
	{
		Verbose,
		Debug,
		Info,
		Warning,
		Error,
	}
}
