// Stand-in for EO.WebBrowser (embedded browser, not served): a message written to the page console.
using System;

namespace EO.WebBrowser
{
	public class ConsoleMessageEventArgs : EventArgs
	{
		public ConsoleMessageEventArgs(ConsoleMessageType type, ConsoleMessageSeverity severity, string message, string source, int lineNumber)
		{
			Type = type; Severity = severity; Message = message; Source = source; LineNumber = lineNumber;
		}

		public ConsoleMessageType Type { get; }
		public ConsoleMessageSeverity Severity { get; }
		public string Message { get; }
		public string Source { get; }
		public int LineNumber { get; }
	}
}
