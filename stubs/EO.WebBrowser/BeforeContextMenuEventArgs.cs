// Stand-in for EO.WebBrowser (embedded browser, not served): the context menu about to open.
using System;

namespace EO.WebBrowser
{
	public class BeforeContextMenuEventArgs : EventArgs
	{
		public ContextMenu Menu { get; } = new ContextMenu();
	}
}
