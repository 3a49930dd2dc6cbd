// Stand-in for EO.Wpf (embedded browser, not served): the WPF control that hosts a WebView.
using System.Windows.Controls;
using EO.WebBrowser;

namespace EO.Wpf
{
	public class WebControl : Control
	{
		public WebView WebView { get; set; } = new WebView();
	}
}
