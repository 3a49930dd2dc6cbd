// Stand-in for EO.WebBrowser (embedded browser, not served): handler of a JavaScript extension function call.
namespace EO.WebBrowser
{
	public delegate void JSExtInvokeHandler(object sender, JSExtInvokeArgs e);
}
