// Stand-in for EO.WebBrowser (embedded browser, not served): a key combination that runs a command.
namespace EO.WebBrowser
{
	public class Shortcut
	{
		public Shortcut(int command, KeyCode key, bool control = false, bool alt = false, bool shift = false)
		{
			Command = command; Key = key; Control = control; Alt = alt; Shift = shift;
		}

		public int Command { get; }
		public KeyCode Key { get; }
		public bool Control { get; }
		public bool Alt { get; }
		public bool Shift { get; }
	}
}
