// Stand-in for EO.WebBrowser (embedded browser, not served): the ids of user commands registered by name.
using System.Collections.Generic;

namespace EO.WebBrowser
{
	public static class CommandIds
	{
		private const int FirstUserCommand = 0x10000;
		private static readonly List<string> userCommands = new List<string>();

		public static int RegisterUserCommand(string name)
		{
			lock (userCommands)
			{
				int index = userCommands.IndexOf(name);
				if (index < 0) { userCommands.Add(name); index = userCommands.Count - 1; }
				return FirstUserCommand + index;
			}
		}

		public static bool IsUserCommand(int commandId) => commandId >= FirstUserCommand && commandId < FirstUserCommand + userCommands.Count;
	}
}
