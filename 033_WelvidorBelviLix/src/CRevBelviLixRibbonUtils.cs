/*
 * Reads the contextual tab configuration from the path given by tabConfigFilePath. It returns
 * false and leaves confs unchanged when that path is null or empty.
 */
namespace Welvidor.BelviLix
{
	internal partial class CRevBelviLixRibbonUtils
	{
		public static bool readTabConfig(ref CRevContextualTabConfig confs)
		{
			string path = null;
			path = tabConfigFilePath();
			bool result;
			if (string.IsNullOrEmpty(path))
			{
				result = false;
			}
			else
			{
				confs = CRevContextualTabConfig.fromFileOrDefault(path);
				result = true;
			}
			return result;
		}
	}
}
