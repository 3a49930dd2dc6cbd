// Stand-in for EO.WebBrowser (embedded browser, not served): the page's context menu.
using System.Collections.Generic;

namespace EO.WebBrowser
{
	public class ContextMenu
	{
		public List<MenuItem> Items { get; } = new List<MenuItem>();
	}
}
