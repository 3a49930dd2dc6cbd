// Stand-in for EO.WebBrowser (embedded browser, not served): a command to run.
using System;

namespace EO.WebBrowser
{
	public class CommandEventArgs : EventArgs
	{
		public CommandEventArgs(int commandId) { CommandId = commandId; }

		public int CommandId { get; }
		public bool Handled { get; set; }
	}
}
