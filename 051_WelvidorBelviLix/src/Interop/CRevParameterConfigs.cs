// BelviLix element and calculation layer (Welvidor.BelviLix): the parameter merge configurations of a project, as read from
// their XML configuration file.
using System.Linq;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix
{
    public partial class CRevParameterConfigs
    {
        /// <summary>Whether everything read from the file is there: each configuration with its lists and no empty entry.</summary>
        public static bool checkConfigFormat(CRevParameterConfigs confs, string configFile)
        {
            if (confs == null)
                return false;
            foreach (var conf in confs)
            {
                if (conf == null || conf.targets == null || conf.items == null || conf.targets.Any(t => t == null) || conf.items.Any(i => i == null))
                {
                    MTrace.WriteLine(MTrace.Error, "Bad merge configuration in " + configFile);
                    return false;
                }
            }
            return true;
        }
    }
}
