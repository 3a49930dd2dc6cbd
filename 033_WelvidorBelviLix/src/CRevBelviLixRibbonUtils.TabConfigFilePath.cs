using System.IO;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix
{
	internal partial class CRevBelviLixRibbonUtils
	{
		/// <summary>The contextual tab configuration file, in the user's data folder of the add-in.</summary>
		public static string tabConfigFilePath()
		{
			return Path.Combine(CRevAppUtils.applicationDataFolder(), "ContextualTabs.xml");
		}
	}
}
