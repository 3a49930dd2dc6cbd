// Stand-in for EO.WebBrowser (embedded browser, not served): an entry of the context menu.
namespace EO.WebBrowser
{
	public class MenuItem
	{
		public MenuItem(string text, int commandId) { Text = text; CommandId = commandId; }

		public string Text { get; }
		public int CommandId { get; }
	}
}
