// Stand-in for EO.WebBrowser (embedded browser, not served): keys a shortcut can use (those the callers name).
namespace EO.WebBrowser
{
	public enum KeyCode
	{
		R = 0x52,
		F5 = 0x74,
	}
}
